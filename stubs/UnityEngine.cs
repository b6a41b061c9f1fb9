// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop, input, audio,
// saved settings and the Android bridge, with only the members the game's scripts and the example call.
// A plain replacement that lets the scripts run here; it is not Unity.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { None }

	public class Object
	{
		public string name;

		public static void Destroy(Object _Object){
			GameObject go = (GameObject)_Object;
			go.transform.SetParent(null);
			go.Destroyed = true;
			PlayerLoop.Refresh(go);
			PlayerLoop.Objects.Remove(go);
			foreach(Transform child in go.transform.children.ToArray()){
				Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Copies the object, its children and their components; references that point into the
		/// original point into the copy.
		/// </summary>
		public static GameObject Instantiate(GameObject _Original){
			Dictionary<object,object> map = new Dictionary<object,object>();
			GameObject copy = CopyTree(_Original, map);
			foreach(Component c in map.Values.OfType<Component>()){
				for(Type t = c.GetType(); t != typeof(Component); t = t.BaseType){
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						object value = f.GetValue(c);
						if(value is IList list && !(value is Array)){
							IList listCopy = (IList)Activator.CreateInstance(value.GetType());
							foreach(object item in list){
								listCopy.Add(item != null && map.ContainsKey(item) ? map[item] : item);
							}
							f.SetValue(c, listCopy);
						}else if(value != null && map.ContainsKey(value)){
							f.SetValue(c, map[value]);
						}
					}
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject _Original, Dictionary<object,object> _Map){
			GameObject copy = new GameObject(_Original.name);
			copy.activeSelf = _Original.activeSelf;
			_Map[_Original] = copy;
			_Map[_Original.transform] = copy.transform;
			foreach(Component c in _Original.Components.Skip(1)){
				Component cc = c.Copy();
				cc.gameObject = copy;
				copy.Components.Add(cc);
				_Map[c] = cc;
			}
			foreach(Transform child in _Original.transform.children){
				CopyTree(child.gameObject, _Map).transform.SetParent(copy.transform);
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		public readonly Transform transform;
		internal readonly List<Component> Components = new List<Component>();
		internal bool Destroyed;
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string _Name){
			name = _Name;
			transform = new Transform();
			transform.gameObject = this;
			Components.Add(transform);
			PlayerLoop.Objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component, new(){
			T c = new T();
			c.gameObject = this;
			Components.Add(c);
			return c;
		}

		public T GetComponent<T>(){
			return Components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool _Value){
			activeSelf = _Value;
			PlayerLoop.Refresh(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>(){
			return gameObject.GetComponent<T>();
		}

		internal Component Copy(){
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform _Parent){
			if(parent != null){
				parent.children.Remove(this);
			}
			parent = _Parent;
			if(parent != null){
				parent.children.Add(this);
			}
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; PlayerLoop.Refresh(gameObject); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Started, Enabled;

		public void Invoke(string _MethodName, float _Time){
			PlayerLoop.Invokes.Add(Tuple.Create(this, _MethodName, Time.time + _Time));
		}

		/// <summary>
		/// Calls the named message method, public or not, when this behaviour has one. What it throws
		/// goes to the log, and the frame goes on.
		/// </summary>
		internal void Message(string _Name, params object[] _Args){
			MethodInfo m = GetType().GetMethod(_Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null && m.GetParameters().Length == _Args.Length){
				try{
					m.Invoke(this, _Args);
				}catch(TargetInvocationException ex){
					Debug.Log(ex.InnerException);
				}
			}
		}

		internal void Refresh(){
			if(!isActiveAndEnabled){
				if(Enabled){
					Enabled = false;
					Message("OnDisable");
				}
			}else if(!Enabled){
				Enabled = true;
				Message("OnEnable");
			}
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	/// <summary>
	/// The engine's frame loop: OnEnable when a behaviour becomes active, OnDisable when it stops being
	/// so, Start once, Update each frame, Invoke'd methods when their time has come, and work handed
	/// over from other threads.
	/// </summary>
	public static class PlayerLoop
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Tuple<MonoBehaviour,string,float>> Invokes = new List<Tuple<MonoBehaviour,string,float>>();
		static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
		static bool Loaded;

		public static void Load(){
			foreach(GameObject go in Objects.ToArray()){
				Object.Destroy(go);
			}
			Invokes.Clear();
			Posted.Clear();
			Time.time = 0;
			Loaded = false;
		}

		/// <summary>
		/// Runs the action on the main thread in the next frame.
		/// </summary>
		public static void Post(Action _Action){
			Posted.Enqueue(_Action);
		}

		public static IEnumerable<MonoBehaviour> Behaviours(){
			return Objects.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList();
		}

		/// <summary>
		/// Sends a message to every behaviour in the scene, as the engine does for network events.
		/// </summary>
		public static void SendMessage(string _Name, params object[] _Args){
			foreach(MonoBehaviour b in Behaviours()){
				b.Message(_Name, _Args);
			}
		}

		internal static void Refresh(GameObject _Object){
			if(Loaded){
				foreach(MonoBehaviour b in _Object.Components.OfType<MonoBehaviour>()){
					b.Refresh();
				}
				foreach(Transform child in _Object.transform.children.ToArray()){
					Refresh(child.gameObject);
				}
			}
		}

		public static void Frame(){
			Loaded = true;
			foreach(MonoBehaviour b in Behaviours()){
				b.Refresh();
			}
			foreach(MonoBehaviour b in Behaviours()){
				if(b.isActiveAndEnabled && !b.Started){
					b.Started = true;
					b.Message("Start");
				}
			}
			foreach(MonoBehaviour b in Behaviours()){
				if(b.isActiveAndEnabled && b.Started){
					b.Message("Update");
				}
			}
			Action action;
			while(Posted.TryDequeue(out action)){
				try{
					action();
				}catch(Exception ex){
					Debug.Log(ex);
				}
			}
			foreach(var call in Invokes.Where(i => i.Item3 <= Time.time).ToList()){
				Invokes.Remove(call);
				if(!call.Item1.gameObject.Destroyed){
					call.Item1.Message(call.Item2);
				}
			}
			Input.Released = null;
			Time.deltaTime = 1f / Application.targetFrameRate;
			Time.time += Time.deltaTime;
		}
	}

	public static class Input
	{
		internal static string Released;

		/// <summary>
		/// The keyboard: the key comes up in the next frame.
		/// </summary>
		public static void Release(string _Key){
			Released = _Key;
		}

		public static bool GetKeyUp(string _Name){
			return Released == _Name;
		}
	}

	public static class Debug
	{
		public static void Log(object _Message){
			Console.WriteLine(_Message);
		}
	}

	public static class Application
	{
		public static int targetFrameRate = 30;

		/// <summary>
		/// The phone's OS opens the URL; here it is printed.
		/// </summary>
		public static void OpenURL(string _Url){
			Console.WriteLine("OpenURL: " + _Url);
		}
	}

	/// <summary>
	/// Settings kept as key=value lines in a file, so they hold after a restart.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlayerPrefs.txt");

		static Dictionary<string,string> Read(){
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string,string>();
		}

		public static bool HasKey(string _Key){
			return Read().ContainsKey(_Key);
		}

		public static int GetInt(string _Key){
			string value;
			return Read().TryGetValue(_Key, out value) ? int.Parse(value) : 0;
		}

		public static void SetInt(string _Key, int _Value){
			Dictionary<string,string> prefs = Read();
			prefs[_Key] = _Value.ToString();
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>
	/// The speaker, a device: playing and stopping are printed with the source's name.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public void Play(){
			Console.WriteLine("Audio: " + gameObject.name + " plays");
		}

		public void Stop(){
			Console.WriteLine("Audio: " + gameObject.name + " stops");
		}
	}

	/// <summary>
	/// Unity's bridge to Android's Java classes. It answers java/util/Locale getDefault() and
	/// getCountry(), from the process's locale (LANG): th_TH.UTF-8 gives TH, C or none gives "".
	/// </summary>
	public class AndroidJavaObject
	{
		protected string ClassName;

		public AndroidJavaObject(string _ClassName){
			ClassName = _ClassName;
		}

		public T Call<T>(string _MethodName, params object[] _Args){
			if(ClassName == "java/util/Locale" && _MethodName == "getCountry"){
				string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
				string country = lang.Split('.', '@')[0];
				return (T)(object)(country.Contains("_") ? country.Substring(country.IndexOf('_') + 1) : string.Empty);
			}
			throw new MissingMethodException(ClassName, _MethodName);
		}

		public T CallStatic<T>(string _MethodName, params object[] _Args){
			if(ClassName == "java/util/Locale" && _MethodName == "getDefault"){
				return (T)(object)new AndroidJavaObject(ClassName);
			}
			throw new MissingMethodException(ClassName, _MethodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _ClassName) : base(_ClassName){
		}
	}

	public static class Random
	{
		static readonly System.Random Source = new System.Random();

		public static int Range(int _Min, int _Max){
			return Source.Next(_Min, _Max);
		}

		public static float Range(float _Min, float _Max){
			return _Min + (float)Source.NextDouble() * (_Max - _Min);
		}
	}

	public static class Mathf
	{
		public static int FloorToInt(float _Value){
			return (int)Math.Floor(_Value);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float _X, float _Y){
			x = _X;
			y = _Y;
		}

		public Vector2 normalized {
			get {
				float length = (float)Math.Sqrt(x * x + y * y);
				return length > 0 ? new Vector2(x / length, y / length) : this;
			}
		}

		public override string ToString(){
			return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ")";
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float _X, float _Y, float _Z = 0){
			x = _X;
			y = _Y;
			z = _Z;
		}
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float _R, float _G, float _B, float _A){
			r = _R;
			g = _G;
			b = _B;
			a = _A;
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte _R, byte _G, byte _B, byte _A){
			r = _R;
			g = _G;
			b = _B;
			a = _A;
		}

		public static implicit operator Color32(Color _Color){
			return new Color32((byte)Math.Round(_Color.r * 255), (byte)Math.Round(_Color.g * 255), (byte)Math.Round(_Color.b * 255), (byte)Math.Round(_Color.a * 255));
		}

		public override string ToString(){
			return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
		}
	}
}
