// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts and its
// example call. It draws nothing and plays no sound (a clip only counts its length). Bodies move by their
// velocity and pass through each other: contacts are reported, but there is no contact response, gravity or drag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2( float x, float y ) { this.x = x; this.y = y; }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0f ); }
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 forward = new Vector3( 0f, 0f, 1f );
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return a * -1f; }
		public static Vector3 operator *( Vector3 a, float f ) { return new Vector3( a.x * f, a.y * f, a.z * f ); }
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { return a + ( b - a ) * Mathf.Clamp( t, 0f, 1f ); }
		public override string ToString () { return string.Format( "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z ); }
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		/// <summary>
		/// The angles are kept as given, while Unity returns eulerAngles within 0 to 360, e.g.
		/// Euler(0, 0, -30) reads back as (0, 0, 330) there but (0, 0, -30) here.
		/// </summary>
		public static Quaternion Euler( float x, float y, float z ) { return new Quaternion { eulerAngles = new Vector3( x, y, z ) }; }
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color white = new Color( 1f, 1f, 1f, 1f ), red = new Color( 1f, 0f, 0f, 1f ), green = new Color( 0f, 1f, 0f, 1f ),
			blue = new Color( 0f, 0f, 1f, 1f ), yellow = new Color( 1f, 1f, 0f, 1f ), magenta = new Color( 1f, 0f, 1f, 1f ),
			cyan = new Color( 0f, 1f, 1f, 1f ), black = new Color( 0f, 0f, 0f, 1f );
		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		/// <summary>
		/// Channels print on a 0 to 255 scale, e.g. white as RGBA(255, 255, 255, 255), where Unity
		/// prints them as fractions of 1.
		/// </summary>
		public override string ToString () { return string.Format( "RGBA({0:0}, {1:0}, {2:0}, {3:0})", r * 255f, g * 255f, b * 255f, a * 255f ); }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32( byte r, byte g, byte b, byte a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color( Color32 c ) { return new Color( c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f ); }
	}

	public static class Mathf {
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Clamp( float value, float min, float max ) { return Math.Max( min, Math.Min( max, value ) ); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range( int min, int max ) { return random.Next( min, max ); }
		public static float Range( float min, float max ) { return min + (float)random.NextDouble() * ( max - min ); }
	}

	public struct Resolution {
		public int width, height;
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1920 by 1080, where Unity reports the real display.
		/// </summary>
		public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime;
	}

	public enum TextAnchor { UpperCenter }

	public class Object {
		public string name;
		/// <summary>
		/// Takes the object out of the scene at once, where Unity destroys it only after the
		/// current Update loop.
		/// </summary>
		public static void Destroy( GameObject obj ) { Engine.objects.Remove( obj ); }
	}

	public class GameObject : Object {
		public string tag;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public GameObject( string name ) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add( this );
		}
		// a parent's state holds for its children
		public bool activeInHierarchy { get { return activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); } }
		public void SetActive( bool value ) { activeSelf = value; }
		public T GetComponent<T> () where T : Component { return (T)components.Find( c => c is T ); }
		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this, name = name };
			components.Add( component );
			return component;
		}
		public static GameObject Find( string name ) { return Engine.objects.Find( o => o.name == name && o.activeInHierarchy ); }
		public static GameObject[] FindGameObjectsWithTag( string tag ) { return Engine.objects.FindAll( o => o.tag == tag && o.activeInHierarchy ).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3( 1f, 1f, 1f );
		public Transform parent;
	}

	public class MonoBehaviour : Component {
		internal int stage;
		public void Invoke( string method, float time ) { InvokeRepeating( method, time, 0f ); }
		public void InvokeRepeating( string method, float time, float repeatRate ) { Engine.invokes.Add( new Engine.call { target = this, method = method, due = Engine.time + time, repeat = repeatRate } ); }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float maxAngularVelocity = 7f;
		Vector3 spin;
		public Vector3 angularVelocity {
			get { return spin; }
			set { spin = value.magnitude > maxAngularVelocity ? value * ( maxAngularVelocity / value.magnitude ) : value; }
		}
		// unit mass, over the frame's time
		public void AddForce( Vector3 force ) { velocity += force * Time.deltaTime; }
		public void AddTorque( Vector3 torque ) { angularVelocity += torque * Time.deltaTime; }
	}

	// a box of that size around the object's position
	public class Collider : Component {
		public Vector3 size;
		public bool isTrigger;
	}

	public class Collision {
		public Vector3 relativeVelocity;
	}

	// a plain top-down view: screen x is world x, screen y is world z, a screen point's z is the height
	public class Camera : Component {
		public static Camera main;
		public float aspect;
		public Color backgroundColor;
		/// <summary>
		/// The camera's own position, rotation and aspect are ignored, where Unity projects through
		/// them.
		/// </summary>
		public Vector3 WorldToScreenPoint( Vector3 p ) { return new Vector3( p.x, p.z, p.y ); }
		public Vector3 ScreenToWorldPoint( Vector3 p ) { return new Vector3( p.x, p.z, p.y ); }
		public Ray ScreenPointToRay( Vector3 p ) { return new Ray { origin = ScreenToWorldPoint( p ) }; }
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		// the active collider under the ray that is nearest the camera
		public static bool Raycast( Ray ray, out RaycastHit hit ) {
			hit = new RaycastHit();
			float top = float.MinValue;
			foreach( Collider c in Engine.active<Collider>() ) {
				Vector3 p = c.transform.position;
				if( Mathf.Abs( ray.origin.x - p.x ) <= c.size.x / 2f && Mathf.Abs( ray.origin.z - p.z ) <= c.size.z / 2f && p.y + c.size.y / 2f > top ) {
					top = p.y + c.size.y / 2f;
					hit.transform = c.transform;
				}
			}
			return hit.transform != null;
		}
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	// set by the host for one frame
	public static class Input {
		public static bool mouseDown, mouseHeld, mouseUp;
		public static Vector3 mousePosition;
		public static Vector2 mouseDelta;
		public static Touch[] touches = new Touch[0];
		/// <summary>
		/// The button number is ignored, so every button reads the same flag, where Unity tracks
		/// each button separately.
		/// </summary>
		public static bool GetMouseButtonDown( int button ) { return mouseDown; }
		public static bool GetMouseButton( int button ) { return mouseHeld; }
		public static bool GetMouseButtonUp( int button ) { return mouseUp; }
		public static float GetAxis( string axis ) { return axis == "Mouse X" ? mouseDelta.x : mouseDelta.y; }
	}

	public class Texture : Object {
	}

	public class Material {
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		float end;
		public bool isPlaying { get { return Engine.realtime < end; } }
		public void Play () { end = Engine.realtime + clip.length; }
	}

	public static class Resources {
		// a sound from the game's Assets/Resources, copied beside the program; its length read from the WAV header
		public static Object Load( string path ) {
			string file = Path.Combine( AppContext.BaseDirectory, "Resources", path + ".wav" );
			if( !File.Exists( file ) ) {
				return null;
			}
			byte[] data = File.ReadAllBytes( file );
			// Only WAV files are read, and the length assumes a 44-byte header with the byte rate
			// at offset 28, e.g. 88,244 bytes at 44,100 bytes a second gives 2 s.
			return new AudioClip { name = path, length = ( data.Length - 44 ) / (float)BitConverter.ToInt32( data, 28 ) };
		}
	}

	// kept in a plain file in the working folder, so that the next start finds them, as a phone does
	public static class PlayerPrefs {
		const string file = "playerprefs.txt";
		static Dictionary<string, int> read () {
			return File.Exists( file ) ? File.ReadAllLines( file ).Select( l => l.Split( '=' ) ).ToDictionary( kv => kv[0], kv => int.Parse( kv[1] ) ) : new Dictionary<string, int>();
		}
		public static int GetInt( string key, int defaultValue ) {
			int value;
			return read().TryGetValue( key, out value ) ? value : defaultValue;
		}
		public static void SetInt( string key, int value ) {
			Dictionary<string, int> prefs = read();
			prefs[key] = value;
			File.WriteAllLines( file, prefs.Select( kv => kv.Key + "=" + kv.Value ) );
		}
	}

	public static class Application {
		// opens no browser: prints the address
		public static void OpenURL( string url ) { Console.WriteLine( "open " + url ); }
	}

	// what the engine does each frame, run by the host one frame at a time
	public static class Engine {
		public const float frameTime = 1f / 60f;
		public static List<GameObject> objects = new List<GameObject>();
		internal class call {
			public MonoBehaviour target;
			public string method;
			public float due, repeat;
		}
		internal static List<call> invokes = new List<call>();
		internal static float time, realtime;
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static string[] messages = { "Awake", "Start", "Update" };

		public static void Frame () {
			Time.deltaTime = frameTime * Time.timeScale;
			time += Time.deltaTime;
			realtime += frameTime;
			// A behaviour added since the last frame gets Awake, Start and Update all in this
			// frame, so fields set after AddComponent are in place for Awake; Unity sends Awake
			// inside AddComponent.
			for( int stage = 0; stage < 3; stage++ ) {
				foreach( MonoBehaviour b in active<MonoBehaviour>() ) {
					if( b.stage == stage ) {
						b.stage = Math.Min( stage + 1, 2 );
						send( b, messages[stage] );
					}
				}
			}
			foreach( call c in invokes.ToArray() ) {
				if( c.due <= time ) {
					if( c.repeat > 0f ) {
						c.due += c.repeat;
					} else {
						invokes.Remove( c );
					}
					send( c.target, c.method );
				}
			}
			// Only velocity moves a body; its angular velocity never turns it, as it would in
			// Unity.
			foreach( Rigidbody body in active<Rigidbody>() ) {
				body.transform.position += body.velocity * Time.deltaTime;
			}
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			List<Collider> colliders = active<Collider>();
			for( int i = 0; i < colliders.Count; i++ ) {
				for( int j = i + 1; j < colliders.Count; j++ ) {
					Collider a = colliders[i], b = colliders[j];
					if( ( a.rigidbody == null && b.rigidbody == null ) || !overlap( a, b ) ) {
						continue;
					}
					Tuple<Collider, Collider> pair = Tuple.Create( a, b );
					now.Add( pair );
					bool entered = !touching.Contains( pair );
					// Triggers get only OnTriggerEnter and collisions get no exit message, where
					// Unity also sends OnTriggerStay, OnTriggerExit and OnCollisionExit.
					if( a.isTrigger || b.isTrigger ) {
						if( entered ) {
							tell( a, "OnTriggerEnter", b );
							tell( b, "OnTriggerEnter", a );
						}
					} else {
						Collision coll = new Collision { relativeVelocity = velocity( a ) - velocity( b ) };
						tell( a, entered ? "OnCollisionEnter" : "OnCollisionStay", coll );
						tell( b, entered ? "OnCollisionEnter" : "OnCollisionStay", coll );
					}
				}
			}
			touching = now;
			Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
			Input.mouseDelta = new Vector2();
			Input.touches = new Touch[0];
		}

		internal static List<T> active<T> () where T : Component {
			return objects.Where( o => o.activeInHierarchy ).SelectMany( o => o.components.OfType<T>() ).ToList();
		}

		static bool overlap( Collider a, Collider b ) {
			Vector3 d = a.transform.position - b.transform.position;
			return Mathf.Abs( d.x ) * 2f < a.size.x + b.size.x && Mathf.Abs( d.y ) * 2f < a.size.y + b.size.y && Mathf.Abs( d.z ) * 2f < a.size.z + b.size.z;
		}

		static Vector3 velocity( Collider c ) {
			return c.rigidbody == null ? new Vector3() : c.rigidbody.velocity;
		}

		static void tell( Collider c, string message, object arg ) {
			foreach( MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToList() ) {
				send( b, message, arg );
			}
		}

		static void send( MonoBehaviour b, string message, params object[] args ) {
			MethodInfo method = b.GetType().GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			if( method != null ) {
				method.Invoke( b, args );
			}
		}
	}
}
