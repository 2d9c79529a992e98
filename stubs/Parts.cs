// Stand-in for the Unity engine (UnityEngine): rendering, sound and physics parts. No renderer,
// sound device or physics engine is rebuilt: the parts keep the values that scripts or the host
// set, sounds print the clip they play, and Physics.Raycast sees one flat ground at height 0.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) => this.name = name;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class ParticleEmitter : Component
	{
		public float minEmission, maxEmission;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) => this.name = name;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Host.Log("sound: " + clip?.name);
		}

		public void Stop() => isPlaying = false;

		public void PlayOneShot(AudioClip clip, float volumeScale) => Host.Log("sound: " + clip.name);

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => Host.Log("sound: " + clip.name);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;

		// Physics is not rebuilt: forces move nothing.
		public void AddForce(float x, float y, float z) { }
	}

	public class Collider : Component { }

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public struct WheelHit
	{
		public float sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, radius, suspensionDistance;
		public Vector3 center;
		public WheelFrictionCurve sidewaysFriction;
		// Set by the host: how the wheel turns and touches the ground.
		public float rpm;
		public bool isGrounded;
		public WheelHit hit;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = isGrounded ? this.hit : default;
			return isGrounded;
		}
	}

	public struct ContactPoint
	{
		public Collider thisCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var d = direction.normalized;
			if (origin.y < 0 || d.y >= 0 || origin.y / -d.y > maxDistance)
				return false;
			var t = origin.y / -d.y;
			hitInfo = new RaycastHit { point = origin + d * t, normal = Vector3.up, distance = t };
			return true;
		}
	}
}
