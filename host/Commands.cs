// The start: the player's part (taps, tilt, keys, typing, the remote online player) and time passing, one command a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Drives the game one text command at a time; fingers from hold stay in held across Run calls, and
/// every action ends with at least one Step so the game sees its effect in a frame.
/// </summary>
public class Commands
{
	public const string Help = @"commands (one a line; OBJECT is a scene object's name, car / car2 the player's / opponent's car):
  click [OBJECT/]Component.Method [args]   a button: the method on the component of OBJECT (default the main camera),
                                           or a static method; args as the parameters need (x,y,z for a Vector3)
  click OBJECT                             a button wired in the scene (restartButton)
  type WIDGET text                         typing into an input
  set WIDGET value                         a slider or scroll bar (0..1), a toggle (true/false), a colour picker (r g b),
                                           a dragged icon (x y)
  touch NAME|x,y [seconds] [dx,dy]         a finger on a HUD texture (or a screen point), held, moved by dx,dy px, lifted
  hold NAME|x,y / release NAME|x,y         a finger kept down while other commands run / lifted
  tilt x                                   the device tilted (steering by tilt)
  key K                                    a key pressed (e.g. H)
  goto OBJECT                              the car put 7 m before a world trigger, rolling in until it touches
  run SECONDS                              frames of 0.02 s
  remote KIND text                         the online opponent sends receiveValueStr(KIND, text)
  remote rolling | remote ready            the opponent rolls to the line / is ready at the line
  remote pose KMH [steering] [braking] [horn]   the opponent's position update: driving on at KMH
  show [OBJECT/]Component.member[.member...]    a value (fields, properties, list indexes, children by index or name, components)
  show OBJECT                              whether the object is active
  restart                                  a new start of the game (PlayerPrefs kept)
  state, help";
	/// <summary>
	/// Fixed frame length; durations become frame counts by dividing by it, so run 1.5 gives 75
	/// frames and a value under half a frame gives none.
	/// </summary>
	const float Dt = 0.02f;
	/// <summary>
	/// Lets reflection in Walk, Next and Click reach private and static members, not only public
	/// instance ones.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	/// <summary>
	/// Touch is a value type (Step takes Touch?), so it is kept in a field here so that
	/// f.touch.phase can be changed in place between frames.
	/// </summary>
	class Finger { public string name; public Touch touch; }

	readonly string url;
	readonly List<Finger> held = new List<Finger>();
	readonly StringBuilder output = new StringBuilder();
	/// <summary>
	/// Moment when no download was last in flight; Step's 10 s limit counts from here, so it covers
	/// a whole stall across many frames, not each frame.
	/// </summary>
	DateTime idle;
	/// <summary>
	/// Pre-incremented in hold, so held fingers get ids 1, 2, 3 and no id is reused after a
	/// release; a one-off touch keeps the default id.
	/// </summary>
	int fingers;

	public Commands(string baseUrl)
	{
		url = baseUrl;
		Start();
	}

	// The scene built and run for 0.1 s, so the start-up chain (SetCar.Start, afterStart, toAfterStart) is done.
	void Start()
	{
		// Fingers from the previous game are dropped so they are not sent into the new scene.
		held.Clear();
		idle = DateTime.Now;
		Scene.Restart(url);
		// Five frames of Dt are the 0.1 s the comment above refers to.
		for (int k = 0; k < 5; k++)
			Step(null);
	}

	// Runs one command; returns what it prints: its own lines, the label texts that changed, a new message, the state.
	public string Run(string line)
	{
		// Cleared so each Run returns only the lines of its own command.
		output.Clear();
		// Taken before the command so that only label texts it changes are reported; a label that
		// appears counts as changed from "" onward.
		Dictionary<string, string> before = Texts();
		string message = Values.StringMessage;
		try
		{
			// Empty entries are removed so double spaces do not make empty words; the raw line
			// goes along for Rest, which keeps the spacing of typed text.
			Do(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries), line);
		}
		catch (Exception e)
		{
			// Methods called through reflection throw TargetInvocationException, so its inner
			// exception is printed to show the game's own message; the changes and state below are
			// printed even after an error.
			Out("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
		}
		// Only labels present after the command are compared; a label that disappeared is not
		// reported.
		foreach (KeyValuePair<string, string> p in Texts())
			if (before.GetValueOrDefault(p.Key, "") != p.Value)
				Out(p.Key + ": " + p.Value.Replace("\n", " | "));
		if (Values.StringMessage != message)
			Out("message: " + Values.StringMessage.Replace("\n", " | "));
		// A destroyed car tests false here just like null, so the status line shows "none" and
		// zeros instead of failing.
		GameObject car = Values.car;
		Drivetrain d = car ? car.GetComponent<Drivetrain>() : null;
		// velo is multiplied by 3.6 to give km/h, e.g. 25 → 90; invariant culture keeps the dot in
		// the time.
		Out(string.Format(CultureInfo.InvariantCulture, "[t {0:0.00} menu {1} raceMode {2} money {3} car {4} slot {5} km/h {6:0} gear {7}]", Time.time,
			Values.menuIndex, Values.raceMode, Values.money, car ? car.name : "none", Values.CurrentCarIndex, d ? d.velo * 3.6f : 0, d ? d.gear : 0));
		return output.ToString();
	}

	/// <summary>
	/// w holds the words and line the raw text; a missing word (e.g. "click" alone) throws
	/// IndexOutOfRangeException, which Run prints as an error.
	/// </summary>
	void Do(string[] w, string line)
	{
		if (w.Length == 0)
			return;
		switch (w[0])
		{
			case "click":
				Click(w[1], w.Skip(2).ToArray());
				break;
			case "type":
				// Rest keeps the text after the widget name exactly as typed, spaces included.
				Find(w[1]).GetComponent<UIInput>().value = Rest(line, 2);
				Changed(w[1]);
				break;
			case "set":
				// Every word after the widget name is parsed as a float by F and handed to Set.
				Set(Find(w[1]), w.Skip(2).Select(F).ToArray());
				Changed(w[1]);
				break;
			case "touch":
				// p is where the finger starts; move is the total drag, zero when no dx,dy is
				// given.
				Vector2 p = Point(w[1]), move = w.Length > 3 ? Point(w[3]) : Vector2.zero;
				// Frames for the hold time, at least 1: e.g. 0.5 s gives 25, no time gives 1, so
				// the Began frame and the Ended frame are always different frames.
				int n = Math.Max(1, (int)Math.Round((w.Length > 2 ? F(w[2]) : Dt) / Dt));
				// Runs n+1 frames: Began at k=0 and Ended at k=n, with the position moving a share
				// k/n of the drag, e.g. n=25 and dx=100 moves 4 px a frame.
				for (int k = 0; k <= n; k++)
					Step(new Touch { position = p + new Vector2(move.x * k / n, move.y * k / n), phase = k == 0 ? TouchPhase.Began : k == n ? TouchPhase.Ended : move.sqrMagnitude == 0 ? TouchPhase.Stationary : TouchPhase.Moved });
				break;
			case "hold":
				// The point is worked out once; the finger stays there until release.
				held.Add(new Finger { name = w[1], touch = new Touch { fingerId = ++fingers, position = Point(w[1]), phase = TouchPhase.Began } });
				// This frame carries the Began phase; Step then turns the finger Stationary for
				// later frames.
				Step(null);
				break;
			case "release":
				// The first held finger with that name is the one lifted.
				Finger f = held.FirstOrDefault(h => h.name == w[1]) ?? throw new Exception("no finger on " + w[1]);
				f.touch.phase = TouchPhase.Ended;
				Step(null);
				// Removed only after the frame that sent Ended, so the game sees the lift.
				held.Remove(f);
				break;
			case "tilt":
				// Only the x axis is set; y and z are reset to zero.
				Input.acceleration = new Vector3(F(w[1]), 0, 0);
				Step(null);
				break;
			case "key":
				// The key name is parsed ignoring case, so "h" and "H" give the same key.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Step(null);
				break;
			case "goto":
				Goto(Find(w[1]).transform);
				break;
			case "run":
				for (int k = (int)Math.Round(F(w[1]) / Dt); k > 0; k--)
					Step(null);
				break;
			case "remote":
				Remote(w, line);
				break;
			case "show":
				// A dotted path is walked to its last member (drop 0); a bare name prints the
				// object, which Text shows as its name plus "(inactive)" when it is switched off.
				Out(w[1] + " = " + Text(w[1].Contains('.') ? Walk(w[1], 0, out _, out _) : Find(w[1])));
				break;
			case "restart":
				// Rebuilds the scene from scratch; PlayerPrefs are not touched by Reset or Build.
				Start();
				break;
			case "state":
				// Does nothing; Run adds the status line as it does for every command.
				break;
			case "help":
				Out(Help);
				break;
			default:
				Out("unknown command; try help");
				break;
		}
	}

	// One frame; first the downloads in flight are waited for (up to 10 s in all), so game time does not outrun the server.
	void Step(Touch? extra)
	{
		// Any moment with nothing in flight restarts the 10 s budget.
		if (WWW.inFlight == 0)
			idle = DateTime.Now;
		while (WWW.inFlight > 0 && DateTime.Now - idle < TimeSpan.FromSeconds(10))
			Thread.Sleep(10);
		// Held fingers come first and the one-off touch last, all in one array for this frame.
		List<Touch> touches = held.Select(h => h.touch).ToList();
		if (extra.HasValue)
			touches.Add(extra.Value);
		Input.touches = touches.ToArray();
		Frame.Step(Dt);
		// After the frame, held fingers become Stationary, so Began is seen for exactly one frame.
		foreach (Finger h in held)
			h.touch.phase = TouchPhase.Stationary;
	}

	void Click(string target, string[] args)
	{
		if (!target.Contains('.'))
		{
			// A button that is not shown in the hierarchy cannot be pressed, as for a player.
			if (!Find(target).activeInHierarchy)
				throw new Exception(target + " is not shown");
			// Only names registered in Scene.wired can be clicked this way; any other name throws
			// KeyNotFoundException.
			Scene.wired[target]();
		}
		else
		{
			// drop 1 stops the walk before the method name; owner stays null for a static method.
			object owner = Walk(target, 1, out Type type, out string method);
			// Takes the first method whose parameters fit the given count: no fewer in total and
			// no more required, e.g. M(int a, int b = 0) fits one or two arguments.
			MethodInfo m = type.GetMethods(All).FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length && x.GetParameters().Count(p => !p.IsOptional) <= args.Length)
				?? throw new Exception("no method " + type.Name + "." + method + " taking " + args.Length + " arguments");
			// Missing trailing arguments take the parameters' default values.
			object r = m.Invoke(owner, m.GetParameters().Select((p, i) => i < args.Length ? Arg(args[i], p.ParameterType) : p.DefaultValue).ToArray());
			if (m.ReturnType != typeof(void))
				Out("= " + Text(r));
		}
		Step(null);
	}

	// What NGUI does when a widget's value changes: the wired method is called; then a frame.
	void Changed(string widget)
	{
		// A widget with nothing wired still gets its frame.
		if (Scene.wired.TryGetValue(widget, out Action a))
			a();
		Step(null);
	}

	/// <summary>
	/// Component kinds are tried in order toggle, slider, colour picker; an object with none of
	/// them is moved like a dragged icon.
	/// </summary>
	static void Set(GameObject g, float[] v)
	{
		if (g.GetComponent<UIToggle>() is UIToggle t)
			t.value = v[0] != 0;
		else if (g.GetComponent<UISlider>() is UISlider s)
			s.value = v[0];
		else if (g.GetComponent<UIColorPicker>() is UIColorPicker c)
			c.value = new Color(v[0], v[1], v[2], 1);
		else
			g.transform.localPosition = new Vector3(v[0], v[1], 0);
	}

	// The car is put 7 m before the trigger, rolling into it at 5 m/s; frames run until it touches (or is moved away).
	void Goto(Transform t)
	{
		// Flattened to the horizontal so a tilted trigger does not pitch the car.
		Vector3 f = t.forward;
		f.y = 0;
		f = f.normalized;
		Transform car = Values.car.transform;
		car.position = t.position - f * 7;
		car.rotation = Quaternion.LookRotation(f);
		// At 5 m/s the 7 m take about 70 frames, within the 100-frame cap below.
		Values.car.GetComponent<Rigidbody>().velocity = f * 5;
		// The target must carry a Collider, or this throws.
		Bounds target = t.GetComponent<Collider>().bounds;
		for (int k = 0; k < 100; k++)
		{
			Vector3 p = car.position;
			Step(null);
			// Rolling moves 0.1 m a frame, so a jump of over 1 m means the game moved the car
			// itself, which ends the approach.
			if (!Values.car || Values.car.GetComponent<Drivetrain>().col.bounds.Intersects(target) || Vector3.Distance(p, car.position) > 1)
				break;
		}
	}

	void Remote(string[] w, string line)
	{
		if (w[1] == "rolling" || w[1] == "ready")
			Values.car2.GetComponent<MultiPlayerPosControl>().SendValue(w[1] == "ready" ? 1 : 0, 1);
		else if (w[1] == "pose")
		{
			Transform t = Values.car2.transform;
			// car2 keeps its place and heading; the velocity runs along its forward axis, e.g. 72
			// km/h gives 20 m/s; steering is a float, braking is on only for "1", horn is an int.
			Values.car2.GetComponent<PhotonView>().ReceiveUpdate(t.position, t.rotation, t.forward * (F(w[2]) / 3.6f),
				w.Length > 3 ? F(w[3]) : 0f, w.Length > 4 && w[4] == "1", w.Length > 5 ? int.Parse(w[5]) : 0);
		}
		else
			Camera.main.GetComponent<MultiPlayer>().receiveValueStr(int.Parse(w[1]), Rest(line, 2), "remote");
		Step(null);
	}

	// [OBJECT/]Type.member.member...: the object the path leads to, leaving out the last `drop` members (given in last).
	static object Walk(string path, int drop, out Type type, out string last)
	{
		// With no slash s is -1, so Substring(0) keeps the whole path.
		int s = path.IndexOf('/');
		string[] parts = path.Substring(s + 1).Split('.');
		type = FindType(parts[0]);
		object cur = null;
		// An instance is needed when an object is named or when parts[1] names some non-static
		// member; a name with no member at all counts as static and leaves cur null.
		if (s >= 0 || !type.GetMember(parts[1], All).All(IsStatic))
		{
			// With no object given, the component is looked up on the main camera.
			GameObject g = Find(s < 0 ? "Main Camera" : path.Substring(0, s));
			// The type GameObject stands for the object itself instead of one of its components.
			cur = type == typeof(GameObject) ? g : g.GetComponent(type) ?? throw new Exception("no " + type.Name + " on " + g.name);
		}
		// E.g. "car/Drivetrain.gear" with drop 0 reads gear; "Racing.Restart" with drop 1 runs no
		// step and leaves last = "Restart".
		for (int i = 1; i < parts.Length - drop; i++)
		{
			cur = Next(cur, type, parts[i]);
			type = cur.GetType();
		}
		last = parts[parts.Length - 1];
		return cur;
	}

	static bool IsStatic(MemberInfo m)
	{
		// A property counts as static when its getter is.
		return m is FieldInfo f ? f.IsStatic : m is PropertyInfo p ? p.GetMethod.IsStatic : m is MethodInfo x && x.IsStatic;
	}

	/// <summary>
	/// Tried in order: a number, a material property, a field or property, a child by name, then a
	/// component by type name.
	/// </summary>
	static object Next(object cur, Type type, string name)
	{
		Transform t = (cur as GameObject)?.transform ?? cur as Transform;
		if (int.TryParse(name, out int i))
			return t != null ? t.GetChild(i) : ((IList)cur)[i];
		if (cur is Material m && name.StartsWith("_"))
			return m.GetColor(name) + " " + m.GetFloat(name).ToString(CultureInfo.InvariantCulture);
		// DeclaredOnly is used on each base class in turn, because private members of a base class
		// are not found through the derived type.
		for (Type k = type; k != null; k = k.BaseType)
		{
			FieldInfo f = k.GetField(name, All | BindingFlags.DeclaredOnly);
			if (f != null)
				return f.GetValue(cur);
			PropertyInfo p = k.GetProperty(name, All | BindingFlags.DeclaredOnly);
			if (p != null)
				return p.GetValue(cur);
		}
		if (t != null && t.Find(name) is Transform child)
			return child;
		if (cur is GameObject g)
			return g.GetComponent(FindType(name));
		throw new Exception("no member " + name + " on " + type.Name);
	}

	/// <summary>
	/// Cache of names to types; the first type in the game's assembly with that simple name wins,
	/// whatever its namespace.
	/// </summary>
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	static Type FindType(string name)
	{
		if (!types.TryGetValue(name, out Type t))
			types[name] = t = typeof(Values).Assembly.GetTypes().FirstOrDefault(x => x.Name == name) ?? throw new Exception("no type " + name);
		return t;
	}

	static GameObject Find(string name)
	{
		// "car" and "car2" are the current cars in Values, not scene names.
		GameObject g = name == "car" ? Values.car : name == "car2" ? Values.car2 : Scene.Find(name);
		return g ? g : throw new Exception("no object " + name);
	}

	// A screen point: "x,y" in pixels, or the centre of the named HUD texture.
	static Vector2 Point(string s)
	{
		// A name without a comma must be an object with a GUITexture; its screen rect centre is
		// the point.
		if (!s.Contains(','))
			return (Find(s).GetComponent<GUITexture>() ?? throw new Exception(s + " is no HUD texture")).GetScreenRect().center;
		string[] v = s.Split(',');
		return new Vector2(F(v[0]), F(v[1]));
	}

	static object Arg(string s, Type t)
	{
		if (t == typeof(GameObject))
			return s == "car" || s == "car2" || Scene.Find(s) ? Find(s) : new GameObject(s); // else a button that stands for its name (a rim number)
		if (t == typeof(Vector3))
		{
			string[] v = s.Split(',');
			return new Vector3(F(v[0]), F(v[1]), F(v[2]));
		}
		// Enum names are parsed as written; other values go through ChangeType in invariant
		// culture, e.g. "1.5" to float.
		return t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The text after the first n words of the line (kept as typed, spaces too).
	static string Rest(string line, int n)
	{
		// E.g. "type inputText hello  world" with n=2 gives "hello  world"; a line with fewer
		// words gives "".
		int i = 0;
		line = line.TrimStart();
		// Each pass moves past the next space; once there is none, i stays -1.
		for (int k = 0; k < n && i >= 0; k++)
			i = line.IndexOf(' ', i) is int j && j >= 0 ? j + 1 : -1;
		return i < 0 ? "" : line.Substring(i);
	}

	static string Text(object v)
	{
		if (v == null)
			return "null";
		// A destroyed Unity object tests false though it is not null.
		if (v is UnityEngine.Object o && !o)
			return "destroyed";
		if (v is Material m)
			return m.name + " " + m.color + " _Intensity " + m.GetFloat("_Intensity").ToString(CultureInfo.InvariantCulture);
		if (v is GameObject g)
			return g.name + (g.activeSelf ? "" : " (inactive)");
		// Strings and components are left out so they print as one value rather than as a list of
		// their parts.
		if (v is IEnumerable e && !(v is string) && !(v is Component))
			return "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	// The texts of the labels, by object name.
	static Dictionary<string, string> Texts()
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		// Destroyed objects and assets are skipped; when names repeat, the last label found wins.
		foreach (GameObject g in Frame.objects)
			if (g && !g.IsAsset)
				foreach (Component c in g.components)
					if (c is UILabel || c is TextMesh)
						d[g.name] = c is UILabel l ? l.text : ((TextMesh)c).text;
		return d;
	}

	void Out(string s)
	{
		output.AppendLine(s);
	}
}
