// The start: the scene and the prefabs that the Unity editor would hold, built in code with blank placeholders (no art).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using AppodealAds.Unity.Api;
using UnityEngine;

/// <summary>
/// Builds the scene in code through Frame.Load, keeps the name-to-action table for buttons and
/// widgets, and puts static state back for a restart.
/// </summary>
public static class Scene
{
	// What the widgets' inspector events call when a widget changes or a button is pressed, by object name.
	public static readonly Dictionary<string, Action> wired = new Dictionary<string, Action>();

	// The road runs along heading 117 degrees at height 116.5 (the traffic scripts force that yaw and height).
	static readonly Quaternion Yaw = Quaternion.Euler(0, 117, 0);
	/// <summary>
	/// Road(i, lane) = S0 + 10·i·D + lane·R, so waypoints run along D and lanes sit across it along
	/// R.
	/// </summary>
	static readonly Vector3 S0 = new Vector3(0, 116.5f, 0), D = Yaw * Vector3.forward, R = Yaw * Vector3.right;
	const int Points = 261; // a waypoint every 10 m: 2600 m
	static readonly float[] Lanes = { 10.5f, 3.5f, -3.5f, -10.5f }; // rows 1..4, a higher row to the left; 7 m apart, so the cars' world-axis boxes (4.4 x 3.4 m) in next lanes do not touch, a car swaying 1 m too

	public static void Build(string baseUrl)
	{
		UnityEngine.Random.InitState(1);
		wired.Clear();
		Frame.Load(() => Make(baseUrl.TrimEnd('/') + "/"));
	}

	// A new start of the program that keeps PlayerPrefs.
	public static void Restart(string baseUrl)
	{
		// Reset comes first so old objects and old static values are gone before Make runs.
		Reset();
		Build(baseUrl);
	}

	// The static fields of the game's own types (and of the ad and multiplayer stand-ins) as a new process has
	// them, recorded at the first use of Scene (a type initialiser cannot be run twice).
	static readonly List<KeyValuePair<FieldInfo, object>> initial = Record();

	/// <summary>
	/// Runs when Scene is first used, before the first Make; class constructors are forced first so
	/// the recorded values are the initial ones.
	/// </summary>
	static List<KeyValuePair<FieldInfo, object>> Record()
	{
		List<KeyValuePair<FieldInfo, object>> list = new List<KeyValuePair<FieldInfo, object>>();
		foreach (Type t in typeof(Values).Assembly.GetTypes())
		{
			// Namespaced types are skipped except Appodeal; open generic types are skipped since
			// their static fields cannot be read.
			if ((t.Namespace != null && t != typeof(Appodeal)) || t.ContainsGenericParameters)
				continue;
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && (!f.IsInitOnly || f.GetValue(null) is IDictionary))
					list.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		}
		return list;
	}

	static object Copy(object v)
	{
		// Arrays are cloned and other collections rebuilt through their copy constructor, on both
		// record and reset, so game code changing a restored list leaves the recording intact.
		return v is Array a ? a.Clone() : v is ICollection ? Activator.CreateInstance(v.GetType(), v) : v;
	}

	// Destroys the scene and puts that static state back (a readonly collection is emptied).
	public static void Reset()
	{
		// The scene is destroyed before the statics it used are restored.
		Frame.Clear();
		foreach (KeyValuePair<FieldInfo, object> p in initial)
			if (p.Key.IsInitOnly)
				((IDictionary)p.Key.GetValue(null)).Clear();
			else
				p.Key.SetValue(null, Copy(p.Value));
	}

	// A scene object by name (inactive ones too; not prefabs).
	public static GameObject Find(string name)
	{
		// Returns the first match; destroyed objects and assets are skipped.
		return Frame.objects.Find(g => g && !g.IsAsset && g.name == name);
	}

	/// <summary>
	/// With a parent, localPos is taken relative to it (worldPositionStays false); without one it
	/// is a world position.
	/// </summary>
	static GameObject Go(string name, Vector3 localPos, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent)
			g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = localPos;
		return g;
	}

	static UILabel Label(string name, GameObject parent = null)
	{
		return Go(name, Vector3.zero, parent).AddComponent<UILabel>();
	}

	static T Widget<T>(string name, Action changed) where T : Component
	{
		// The action is stored under the object's name, which is how Commands.Changed and Click
		// find it.
		wired[name] = changed;
		return Go(name, Vector3.zero).AddComponent<T>();
	}

	// A HUD texture at viewport (x, y), 80 px square around that point.
	static GUITexture Hud(string name, float x, float y, GameObject parent = null)
	{
		GUITexture t = Go(name, new Vector3(x, y, 0), parent).AddComponent<GUITexture>();
		// The inset runs from -40 to +40 around the anchor, so the rect's centre is the anchor
		// point that Point uses.
		t.pixelInset = new Rect(-40, -40, 80, 80);
		return t;
	}

	static GameObject Trigger(string name, Vector3 localPos, Vector3 size, GameObject parent = null)
	{
		GameObject g = Go(name, localPos, parent);
		// Boxes face the road; the centre 1 m up with height 4 makes the box span from 1 m below
		// to 3 m above the object.
		g.transform.rotation = Yaw;
		BoxCollider c = g.AddComponent<BoxCollider>();
		c.isTrigger = true;
		c.center = new Vector3(0, 1, 0);
		c.size = size;
		return g;
	}

	static Vector3 Road(int i, float lane)
	{
		// E.g. Road(12, 3.5f) is 120 m along D and 3.5 m along R from S0.
		return S0 + D * (10 * i) + R * lane;
	}

	static Vector3[] Lane(float lane)
	{
		// Waypoints 0..260, from 0 to 2600 m.
		Vector3[] a = new Vector3[Points];
		for (int i = 0; i < Points; i++)
			a[i] = Road(i, lane);
		return a;
	}

	// A line across the road at waypoint i: one trigger named `name` per lane (so it fires near the line in every lane),
	// or one trigger across all lanes (so a car changing lanes there cannot cross it twice).
	static GameObject Line(string name, int i, bool perLane)
	{
		// The line sits at the road's centre, facing the road; its triggers are children offset
		// sideways in local x.
		GameObject line = Go(name + "Line", Road(i, 0));
		line.transform.rotation = Yaw;
		foreach (float lane in perLane ? Lanes : new float[] { 0 })
			Trigger(name, new Vector3(lane, 0, 0), new Vector3(perLane ? 3 : 26, 4, 1), line);
		return line;
	}

	// A SetText with its seven result labels, named name.part.
	static GameObject Results(string name, GameObject parent)
	{
		// The seven labels are children of g and are named like "FinishLabel.time", which is how
		// show finds them.
		GameObject g = Go(name, Vector3.zero, parent);
		SetText s = g.AddComponent<SetText>();
		s.carTimeLabel = Label(name + ".time", g);
		s.car2TimeLabel = Label(name + ".time2", g);
		s.time0_100Label = Label(name + ".0-100", g);
		s.time100_200Label = Label(name + ".100-200", g);
		s.time500Label = Label(name + ".500m", g);
		s.maxSpeedLabel = Label(name + ".maxSpeed", g);
		s.resultLabel = Label(name + ".result", g);
		return g;
	}

	static void Make(string url)
	{
		// One 1×1 texture serves as every material's cube map and as the steering wheel texture.
		Texture2D tex = new Texture2D(1, 1);
		Func<string, Material> Mat = n =>
		{
			Material m = new Material(Shader.Find("Reflective/Diffuse")) { name = n };
			m.SetTexture("_Cube", tex);
			return m;
		};
		Vector3 camPos = new Vector3(-188, 118, 190), garage = new Vector3(-200, 116.5f, 200), shop = new Vector3(-400, 116.5f, 400);

		// Tagged so Camera.main finds it; most controllers live here, which is why Walk defaults
		// to this object.
		GameObject cam = Go("Main Camera", camPos);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		MainController mc = cam.AddComponent<MainController>();
		SetCar sc = cam.AddComponent<SetCar>();
		CreatTraffic ct = cam.AddComponent<CreatTraffic>();
		MenuControl menu = cam.AddComponent<MenuControl>();
		HSController hs = cam.AddComponent<HSController>();
		Racing racing = cam.AddComponent<Racing>();
		TrafficControl tc = cam.AddComponent<TrafficControl>();
		SellCars sell = cam.AddComponent<SellCars>();
		cam.AddComponent<AssetLoader>().BundleURL = url + "interior";
		AdsControl ads = cam.AddComponent<AdsControl>();
		Car2Controller c2 = cam.AddComponent<Car2Controller>();
		cam.AddComponent<MultiPlayer>();
		cam.AddComponent<PhotonView>();
		ChatControll chat = cam.AddComponent<ChatControll>();
		cam.AddComponent<CarCameras>();
		cam.AddComponent<CarCamerasController>();
		cam.AddComponent<LODcam>().lodDistances[8] = 150;
		cam.transform.LookAt(garage);

		// menus (index = menu number) and MainController's widgets
		mc.menues = new GameObject[23];
		// menu0..menu22, the index matching the menu number.
		for (int i = 0; i < 23; i++)
			mc.menues[i] = Go("menu" + i, Vector3.zero);
		GameObject[] m = mc.menues;
		// The six shop and menu buttons are children of menu8.
		mc.buttons = Array.ConvertAll(new[] { "button0", "button1", "button2", "shopNext", "shopPrevious", "shopExit" }, n => Go(n, Vector3.zero, m[8]));
		mc.mainMenuCarPlaces = new Transform[5];
		// Five garage slots 6 m apart along x.
		for (int i = 0; i < 5; i++)
			mc.mainMenuCarPlaces[i] = Go("slot" + i, garage + new Vector3(6 * i, 0, 0)).transform;
		mc.mainMenuCamPos = camPos;
		// Free drive starts 20 m along the road in the third lane, facing along the road.
		mc.spawnPoint = Go("spawnPoint", Road(2, Lanes[2])).transform;
		mc.spawnPoint.rotation = Yaw;
		mc.messageLabel = Label("messageLabel");
		// Starts hidden.
		mc.messageLabel.gameObject.SetActive(false);
		mc.yesNoLabel = Label("yesNo", m[14]);
		mc.okLabel = Label("ok", m[13]);
		mc.ToRoadRacing = Go("ToRoadRacing", Vector3.zero, m[10]);
		mc.UpDown = Go("UpDown", Vector3.zero);
		mc.CarCharacteristicsMenu = Results("characteristics", m[9]);
		mc.GObj = new[] { Go("GObj0", Vector3.zero), Go("GObj1", Vector3.zero), Results("multiResult", m[20]) };
		menu.items = new isBought[28];
		for (int i = 0; i < 28; i++)
		{
			GameObject item = Go((i + 1).ToString(), Vector3.zero, m[9]);
			item.AddComponent<UISprite>();
			menu.items[i] = item.AddComponent<isBought>();
		}

		// SetCar: the driving HUD, paint widgets, sounds, drift course, COG icon
		sc.gas = Hud("gas", .93f, .15f);
		// The pedals sit along the bottom at viewport y 0.15, from gas at the right edge leftward.
		sc.brake = Hud("brake", .80f, .15f);
		sc.handbrake = Hud("handbrake", .67f, .15f);
		sc.clutch = Hud("clutch", .55f, .15f);
		// Children of UpDown, so hiding UpDown hides both shift buttons.
		sc.up = Hud("up", .93f, .45f, mc.UpDown);
		sc.down = Hud("down", .93f, .32f, mc.UpDown);
		sc.camera = Hud("camera", .93f, .92f);
		sc.pause = Hud("pause", .05f, .92f);
		sc.horn = Hud("horn", .80f, .92f);
		sc.headLights = Hud("headLights", .70f, .92f);
		sc.AutoManualShifting = Hud("AutoManualShifting", .60f, .92f);
		sc.starter = Hud("starter", .50f, .92f);
		GUITexture repair = Hud("repair", .40f, .92f);
		sc.left = Hud("left", .05f, .12f);
		sc.right = Hud("right", .15f, .12f);
		// The stick is a child of its base, so viewport (0, 0) here is local to that base.
		sc.analog = Hud("analog", 0, 0, Hud("analogBase", .40f, .12f).gameObject);
		sc.shifter = Hud("shifter", .12f, .582f);
		sc.trace = Hud("trace", .16f, .57f);
		sc.steeringWheelTexture = tex;
		sc.isFollowOneRowToggle = Widget<UIToggle>("isFollowOneRowToggle", () => sc.SetFollowOneRow());
		sc.DefaultMat = Mat("Default-Material");
		sc.WMat = Mat("WMat");
		// One change runs start, change and end in that order, as a full drag would.
		sc.CollorPicker = Widget<UIColorPicker>("CollorPicker", () => { sc.OnColorChangedStarted(); sc.OnColorChanged(); sc.OnColorChangedEnd(); }).gameObject;
		sc.CollorPickerWheel = Widget<UIColorPicker>("CollorPickerWheel", () => { sc.OnColorChangedStartedW(); sc.OnColorChangedWheel(); sc.OnColorChangedEndW(); }).gameObject;
		sc.shininessCar = Widget<UIScrollBar>("shininessCar", () => sc.OnShininessChangedCar()).gameObject;
		sc.shininessWheel = Widget<UIScrollBar>("shininessWheel", () => sc.OnShininessChangedWheel()).gameObject;
		sc.DownloadInterier = Go("DownloadInterier", Vector3.zero);
		AudioClip[] clips = new AudioClip[50];
		// 50 clips named engine0..engine49; the throttle and no-throttle fields share the same
		// array.
		for (int i = 0; i < 50; i++)
			clips[i] = new AudioClip { name = "engine" + i };
		sc.engineThrottles = sc.engineNoThrottles = clips;
		sc.skids = new[] { new AudioClip { name = "skid1" }, new AudioClip { name = "skid2" } };
		sc.exhaust = new AudioClip[0];
		sc.driftTargets = new GameObject[4];
		// The drift course lies 120 m along -R from S0; the loop places t1..t4 on the corners of a
		// 30 m square: (0,0), (30,0), (30,30), (0,30).
		Vector3 drift = S0 + R * -120;
		for (int i = 0; i < 4; i++)
			sc.driftTargets[i] = Trigger("t" + (i + 1), drift + new Vector3(i == 1 || i == 2 ? 30 : 0, 0, i >= 2 ? 30 : 0), new Vector3(4, 4, 4));
		sc.COGIcon = Go("COGIcon", Vector3.zero, m[22]).transform;
		// Five matches the five garage slots.
		sc.MaxCarForPlayer = 5;
		sc.InititialCarPos = garage;

		// the road: CreatTraffic's lanes, start and finish lines, traffic lanes, the AI's row triggers
		ct.targetsLeft = Lane(Lanes[0]);
		// These fields share one array each, so a change through one field is seen through the
		// others.
		ct.targetsMiddle3 = ct.targets3_racing2 = Lane(Lanes[1]);
		ct.targetsMiddle2 = ct.targets2_racing2 = ct.current_target = Lane(Lanes[2]);
		ct.targetsRight = Lane(Lanes[3]);
		ct.Pointer = Go("Pointer", S0).transform;
		GameObject skid = Go("skidmarks", Vector3.zero);
		// The same object is both registered as a resource and used in the scene.
		Resources.Register("skidmarks", skid);
		ct.skidmarks = skid.AddComponent<Skidmarks>();
		ct.sandSmoke = skid.AddComponent<ParticleEmitter>();
		// 500 m races start at waypoint 9 and 1000/2000 m races at 5; the cars roll 30 m to the line
		GameObject line500 = Line("stop", 12, true), line = Line("stop", 8, true);
		racing.startLines = new[] { line500, line, line };
		// Finish lines lie 500, 1000 and 2000 m past their start lines: waypoints 62, 108 and 208,
		// each one trigger across all lanes.
		Line("Finish500", 12 + 50, false);
		Line("Finish1000", 8 + 100, false);
		Line("Finish2000", 8 + 200, false);
		racing.materials = new Material[8];
		for (int i = 0; i < 8; i++)
			racing.materials[i] = Mat("light" + i);
		racing.FinishLabel = Results("FinishLabel", m[20]);
		racing.restartButton = Go("restartButton", Vector3.zero, m[20]);
		// Makes "click restartButton" call RestartRace, as long as menu20 is shown.
		wired["restartButton"] = mc.RestartRace;
		racing.timerLabel = Label("timer", m[10]).gameObject;
		Transform[] ends = new Transform[8];
		for (int i = 0; i < 4; i++)
		{
			// From1..From4 at waypoint 0 and to1..to4 at waypoint 260, one pair per lane.
			ends[2 * i] = Go("From" + (i + 1), Road(0, Lanes[i])).transform;
			ends[2 * i + 1] = Go("to" + (i + 1), Road(Points - 1, Lanes[i])).transform;
		}
		tc.From1 = ends[0]; tc.to1 = ends[1]; tc.From2 = ends[2]; tc.to2 = ends[3];
		tc.From3 = ends[4]; tc.to3 = ends[5]; tc.From4 = ends[6]; tc.to4 = ends[7];
		tc.StartinPointD = Points * 10 + 200; // traffic appears about 200 m ahead of the leader
		tc.CubeTemp = Go("CubeTemp", S0);
		Transform[] rows = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Four small row triggers at the road start, numbered 1..4 through TrigerSript.row.
			rows[i] = Trigger("row" + (i + 1), S0, new Vector3(1, 2, 1)).transform;
			rows[i].gameObject.AddComponent<TrigerSript>().row = i + 1;
		}
		c2.row1Trigger = rows[0]; c2.row2Trigger = rows[1]; c2.row3Trigger = rows[2]; c2.row4Trigger = rows[3];

		// online, shop, chat, ads, camera joystick
		hs.addScoreURL = url + "addscore?";
		hs.highscoreURL = url + "highscores";
		hs.getNameURL = url + "checkname";
		hs.setNameURL = url + "addname";
		hs.PlayerDataControlURL = url + "playerdata";
		hs.inputText = Widget<UIInput>("inputText", () => hs.filterName()).gameObject;
		hs.LabelState = Label("LabelState").gameObject;
		hs.leaderboards = new GameObject[4];
		for (int i = 0; i < 4; i++)
			hs.leaderboards[i] = Label("leaderboard" + i).gameObject;
		// Sliders and their labels alternate: koff, koffLabel, koff2, koff2Label.
		hs.koffs = new[] { Widget<UISlider>("koff", () => hs.tempKoff()).gameObject, Label("koffLabel").gameObject,
			Widget<UISlider>("koff2", () => hs.tempKoff2()).gameObject, Label("koff2Label").gameObject };
		sell.PlaceCamPos = Go("PlaceCamPos", shop + new Vector3(16, 2, -12)).transform;
		sell.placeCarToCreate = new Transform[5];
		for (int i = 0; i < 5; i++)
			sell.placeCarToCreate[i] = Go("shopPlace" + i, shop + new Vector3(8 * i, 0, 0)).transform;
		// Five zero vectors.
		sell.posToCreate = new Vector3[5];
		sell.CarsNumber = 50;
		sell.labelCarChar = Label("labelCarChar", m[8]);
		chat.chatHidden = Go("chatHidden", Vector3.zero, m[19]);
		chat.chatHidenText = Label("chatHidenText", chat.chatHidden);
		chat.chatFull = Go("chatFull", Vector3.zero, m[19]);
		chat.chatFullText = Label("chatFullText", chat.chatFull);
		chat.inputUI = Go("chatInput", Vector3.zero, m[19]).AddComponent<UIInput>();
		chat.FinishMenuPartToHide1 = Go("finishPart1", Vector3.zero, m[20]);
		chat.FinishMenuPartToHide2 = Go("finishPart2", Vector3.zero, m[20]);
		ads.WathAndGetButton = Go("WathAndGetButton", Vector3.zero);
		ads.isShowAds = true;
		GUITexture joyBase = Hud("joyBase", .80f, .62f);
		JoystickControl joy = joyBase.gameObject.AddComponent<JoystickControl>();
		joy.joy = Hud("joy", 0, 0, joyBase.gameObject);
		joy.JoiTranInitial = Go("joyRest", Vector3.zero, joyBase.gameObject).transform;
		joy.FieldScrollBar = Widget<UIScrollBar>("fieldOfView", () => joy.onFieldOfViewChanged());
		joy.fieldOfView = joy.FieldScrollBar.gameObject;

		// world triggers beside the road start (the free-drive spawn point), 30 m apart
		string[] world = { "water", "out", "garage", "500", "2terrain", "2city", "parking" };
		// Seven 6×4×2 m triggers 40 m along -R, 30 m apart along the road: "water" at 0 m and
		// "parking" at 180 m.
		for (int i = 0; i < world.Length; i++)
			Trigger(world[i], S0 + R * -40 + D * (30 * i), new Vector3(6, 4, 2));
		GameObject bonus = Find("500");
		// The "500" trigger is the bonus: tagged, labelled with id 1, and given a TextMesh child
		// whose text Commands.Texts reports.
		bonus.tag = "bonus";
		bonus.AddComponent<label>().id = 1;
		Go("bonusMoney", Vector3.zero, bonus).AddComponent<TextMesh>();
		string[] parts = { "cityPart", "bridgePart", "terrainPart", "garagePart", "sellCarsPart" };
		loadingParts.partPosition = new Transform[5];
		// Five part positions 100 m apart, from x 500 to 900.
		for (int i = 0; i < 5; i++)
			loadingParts.partPosition[i] = Go(parts[i], new Vector3(500 + 100 * i, 116.5f, 500)).transform;

		// world visuals: helicopter shuttling between two ends (with a blob shadow), help, spinning wheel,
		// a mesh turned 180 degrees, a timed object, a renderer hidden by distance, an asset bundle example
		Vector3 heli = new Vector3(-100, 140, -100);
		// Two ends 60 m apart along the road, tagged "helicopter"; the helicopter starts 10 m past
		// the first.
		GameObject from = Trigger("heliFrom", heli, new Vector3(4, 4, 4)), to = Trigger("heliTo", heli + D * 60, new Vector3(4, 4, 4));
		from.tag = to.tag = "helicopter";
		GameObject h = Go("helicopter", heli + D * 10);
		h.AddComponent<Rigidbody>();
		h.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
		helicopter hc = h.AddComponent<helicopter>();
		hc.From1 = from.transform;
		hc.to1 = to.transform;
		hc.speed = 10;
		Go("blobShadow", Vector3.zero, h).AddComponent<BlobShadowController>();
		Go("help", Vector3.zero).AddComponent<help>();
		Go("rotatingWheel", new Vector3(-50, 116.5f, -50)).AddComponent<rotatingWheel>();
		// This one three-vertex mesh is shared by the pivot and by every car body part below.
		Mesh piece = new Mesh { name = "piece", vertices = new[] { new Vector3(1, 2, 3), Vector3.up, Vector3.forward } };
		GameObject pivot = Go("pivot", new Vector3(-60, 116.5f, -50));
		pivot.AddComponent<MeshFilter>().sharedMesh = piece;
		pivot.AddComponent<MeshRenderer>();
		pivot.AddComponent<RotatePivot180>();
		Go("temporary", Vector3.zero).AddComponent<destroyAfter>();
		GameObject far = Go("billboard", new Vector3(300, 116.5f, 300));
		far.AddComponent<MeshRenderer>();
		far.AddComponent<QT_DistanceDropout>();
		GameObject example = Go("bundleExample", Vector3.zero);
		NonCachingLoadExample nc = example.AddComponent<NonCachingLoadExample>();
		nc.BundleURL = url + "interior?car=7";
		nc.AssetName = "interior7";
		// Turned off only after its fields are set.
		example.SetActive(false);

		// prefabs that Resources loads
		Material[] carMats = { Mat("brake"), Mat("brake2"), Mat("Body"), Mat("WMat"), Mat("old interier"), Mat("black"), Mat("Default-Material") };
		// Car prefabs car0..car49, plain prefabs "0".."49", and wheel prefabs w1..w50 each holding
		// rim1..rim50; car n goes with wheel n+1.
		for (int n = 0; n < 50; n++)
		{
			Car("car" + n, carMats, piece, repair);
			Resources.Register(n.ToString(), Go(n.ToString(), Vector3.zero));
			GameObject w = Go("w" + (n + 1), Vector3.zero);
			Resources.Register(w.name, w);
			Go("rim" + (n + 1), Vector3.zero, w);
		}
		// Eleven traffic prefabs TrafficCar1..TrafficCar11, each 1200 kg with a 1.8×1.4×4 m box.
		for (int n = 1; n <= 11; n++)
		{
			GameObject t = Go("TrafficCar" + n, Vector3.zero);
			Resources.Register(t.name, t);
			t.tag = "TrafficCar";
			t.AddComponent<Rigidbody>().mass = 1200;
			BoxCollider b = t.AddComponent<BoxCollider>();
			b.center = new Vector3(0, .7f, 0);
			b.size = new Vector3(1.8f, 1.4f, 4);
			t.AddComponent<TrafficCarScript>();
			t.AddComponent<PhotonView>();
		}
		GameObject light = Go("HeadLight", Vector3.zero);
		Resources.Register("HeadLight", light);
		light.AddComponent<Light>();
		// Four more empty prefabs that Resources can load by name.
		foreach (string n in new[] { "round", "scene", "bridge", "sellCars" })
			Resources.Register(n, Go(n, Vector3.zero));
	}

	// A car: body, collider, COG, four wheels, the vehicle scripts, and a body whose meshes CombineChildren merges.
	static void Car(string name, Material[] mats, Mesh mesh, GUITexture repair)
	{
		// The prefab is registered before its parts are added, under the same object.
		GameObject car = Go(name, Vector3.zero);
		Resources.Register(name, car);
		car.AddComponent<Rigidbody>().mass = 1500;
		// Drivetrain.col points at this collider, whose bounds Commands.Goto tests against a
		// trigger.
		MeshCollider col = Go("Collider", Vector3.zero, car).AddComponent<MeshCollider>();
		col.center = new Vector3(0, .7f, 0);
		col.size = new Vector3(1.8f, 1.4f, 4);
		Go("COG", new Vector3(0, .3f, .1f), car);
		Wheel[] w = new Wheel[4];
		for (int i = 0; i < 4; i++)
		{
			// Even i are at x -0.8, odd at 0.8, and i < 2 are at z 1.3: wheels 0 and 1 are front
			// left and right, 2 and 3 rear left and right, as the axles below expect.
			w[i] = Go("wheel" + i, new Vector3(i % 2 == 0 ? -.8f : .8f, .34f, i < 2 ? 1.3f : -1.3f), car).AddComponent<Wheel>();
			Go("w", Vector3.zero, w[i].gameObject);
		}
		car.AddComponent<Drivetrain>().col = col;
		Axles ax = car.AddComponent<Axles>();
		ax.frontAxle.leftWheel = w[0]; ax.frontAxle.rightWheel = w[1];
		ax.rearAxle.leftWheel = w[2]; ax.rearAxle.rightWheel = w[3];
		car.AddComponent<CarDynamics>();
		// Every car shares the one "repair" HUD texture.
		car.AddComponent<MobileCarController>().repairButton.texture = repair;
		car.AddComponent<MouseCarController>().enabled = false;
		car.AddComponent<SoundController>();
		car.AddComponent<BrakeLights>();
		car.AddComponent<AerodynamicResistance>();
		car.AddComponent<MultiPlayerPosControl>();
		car.AddComponent<PhotonView>();
		GameObject body = Go("Body", Vector3.zero, car);
		// One child per material, named "<material> mesh", all with the shared mesh.
		body.AddComponent<CombineChildren>();
		foreach (Material mat in mats)
		{
			GameObject p = Go(mat.name + " mesh", Vector3.zero, body);
			p.AddComponent<MeshFilter>().sharedMesh = mesh;
			p.AddComponent<MeshRenderer>().sharedMaterial = mat;
		}
	}
}
