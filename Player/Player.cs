// The start: does what the Unity player and the scenes would. It makes the persistent GameManager object,
// loads the first scene, runs the frames, and carries out the commands a player would give by touch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
	public const float FrameTime = 1f / 60f;

	public static void Start(string address)
	{
		Engine.Reset();
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
		GameObject gm = new GameObject("GameManager");
		gm.SetActive(false);
		foreach (Type script in Scenes.GameManagerObject)
			gm.AddComponent(script);
		gm.GetComponent<Server>().Address = address;
		// the prefab the Server shows when the connection is lost: an asset, so kept out of the scene under an inactive holder
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		prefabs.transform.SetParent(gm.transform);
		GameObject connectionLost = new GameObject("ConnectionLost");
		connectionLost.transform.SetParent(prefabs.transform);
		connectionLost.AddComponent<ConnectionLost>();
		gm.GetComponent<Server>().connectionLostDisplay = connectionLost;
		gm.SetActive(true);
		SceneManager.LoadScene(Scenes.FirstScene);
		Frame();
	}

	static void OnSceneLoaded(string scene)
	{
		Console.WriteLine("scene " + scene);
		Scenes.Build(scene);
	}

	public static void Frame()
	{
		Engine.Frame(FrameTime);
	}

	// runs frames, about 60 a second, for that long
	public static void Run(float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end) {
			Frame();
			Thread.Sleep(16);
		}
	}

	// one command line; false once it says quit
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "click":
			Click(rest);
			break;
		case "press":
			Press(rest);
			break;
		case "type":
			string[] target = rest.Split(' ', 2);
			((InputField)Field(target[0])).text = target.Length > 1 ? target[1] : "";
			break;
		case "show":
			GameObject shown = rest.Contains('.') ? Holder(Field(rest)) : Object(rest, false);
			Console.Write(shown is null ? rest + " missing\n" : Show(shown, ""));
			break;
		case "wait":
			Run(float.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "load":
			SceneManager.LoadScene(rest);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("commands: click Target.Method [args], press Name, type Script.field text, show Name, wait seconds, load scene, quit");
			break;
		}
		return true;
	}

	// a script the scene holds (also inactive ones), by its class name
	public static MonoBehaviour Script(string name)
	{
		List<MonoBehaviour> all = Engine.Behaviours().Where(s => s.GetType().Name == name).ToList();
		return all.FirstOrDefault(s => s.isActiveAndEnabled) ?? all.FirstOrDefault();
	}

	// an object by its name, also an inactive one, else what GameObject.Find gives (null where it would make a placeholder, unless make)
	public static GameObject Object(string name, bool make = true)
	{
		return Engine.All().FirstOrDefault(go => go.name == name) ?? (make ? GameObject.Find(name) : Engine.Lookup(name));
	}

	static object Field(string scriptField)
	{
		string[] parts = scriptField.Split('.');
		MonoBehaviour script = Script(parts[0]);
		return script.GetType().GetField(parts[1]).GetValue(script);
	}

	static GameObject Holder(object value)
	{
		return value is Component c ? c.gameObject : (GameObject)value;
	}

	static void Click(string rest)
	{
		string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int dot = words[0].LastIndexOf('.');
		string targetName = words[0].Substring(0, dot);
		string methodName = words[0].Substring(dot + 1);
		string[] args = words.Skip(1).ToArray();
		object target = (object)Script(targetName) ?? Object(targetName);
		MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
		if (method == null) {
			Console.WriteLine("no method " + words[0] + " with " + args.Length + " arguments");
			return;
		}
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
			values[i] = Argument(args[i], ps[i].ParameterType);
		try {
			method.Invoke(target, values);
		} catch (TargetInvocationException e) {
			Engine.Report(words[0], e.InnerException);
		}
	}

	static object Argument(string text, Type type)
	{
		if (type == typeof(GameObject))
			return Object(text);
		if (type == typeof(Transform))
			return Object(text).transform;
		if (type == typeof(Button))
			return Object(text).GetComponent<Button>();
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	// presses the Button on that object, after its pointer-down handlers as a touch does; a Toggle there flips
	static void Press(string name)
	{
		GameObject go = Object(name);
		foreach (IPointerDownHandler handler in go.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == go).OfType<IPointerDownHandler>())
			handler.OnPointerDown(new PointerEventData());
		Toggle toggle = Held<Toggle>(go);
		if (toggle != null) {
			toggle.isOn = !toggle.isOn;
			return;
		}
		Button button = go.GetComponent<Button>();
		if (!button.interactable) {
			Console.WriteLine(name + " is not interactable");
			return;
		}
		try {
			button.onClick.Invoke();
		} catch (Exception e) {
			Engine.Report("press " + name, e);
		}
	}

	// the component the object itself holds, without adding one as GetComponent does
	static T Held<T>(GameObject go) where T : Component
	{
		return go.GetComponentsInChildren<T>(true).FirstOrDefault(c => ReferenceEquals(c.gameObject, go));
	}

	// the object and its children, one a line: name, active or not, and its text, input or sprite (a toggle's state, a sound's volume)
	public static string Show(GameObject go, string indent)
	{
		StringBuilder sb = new StringBuilder(indent + go.name + (go.activeSelf ? " active" : " inactive"));
		Text text = Held<Text>(go);
		InputField input = Held<InputField>(go);
		Image image = Held<Image>(go);
		Button button = Held<Button>(go);
		if (text != null)
			sb.Append(" text \"" + text.text + "\"");
		if (input != null)
			sb.Append(" input \"" + input.text + "\"");
		if (image != null && image.sprite != null)
			sb.Append(" sprite " + image.sprite.name);
		Toggle toggle = Held<Toggle>(go);
		AudioSource audio = Held<AudioSource>(go);
		if (toggle != null)
			sb.Append(toggle.isOn ? " on" : " off");
		if (audio != null)
			sb.Append(" volume " + audio.volume);
		if (button != null && !button.interactable)
			sb.Append(" not interactable");
		sb.AppendLine();
		foreach (Transform child in go.transform)
			sb.Append(Show(child.gameObject, indent + "  "));
		return sb.ToString();
	}
}
