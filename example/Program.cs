// Plays Unity's part: builds one scene as a scene file would, calls the editor's parts, plays frames and prints what happened.
using System;
using System.Linq;
using UnityEngine;

const float dt = 0.02f;

// the menu: a panel of buttons and an options panel, under the object that locks them
GameObject menu = Create("Menu", null, Vector3.zero);
menu.AddComponent<ButtonLock>();
GameObject panel = Create("Panel", menu, Vector3.zero);
GameObject options = Create("Options", menu, Vector3.zero);
options.SetActive(false);

Button show = AddButton("Show", panel, Button.ButtonType.show_this);
show.showThis = options;
show.closeWhenShow = new GameObject[] { panel };
show.lockObject = menu;
Button close = AddButton("Close", options, Button.ButtonType.close_this);
close.closeThis = options;
Button load = AddButton("Load", panel, Button.ButtonType.load_scene);
load.loadScene = "level1_1";
Button nothing = AddButton("Nothing", panel, Button.ButtonType.nothing);
nothing.closeWhenShow = new GameObject[] { options };
Button exit = AddButton("Exit", panel, Button.ButtonType.nothing);
exit.isExit = true;

Console.WriteLine("== Menu");

foreach(Button button in new Button[] { show, close, show, nothing, load, exit })
{
	button.gameObject.SendMessage("OnMouseDown");
	Play(0.5f, menu);
	string locked = "Load locked at 0.5 s " + load.ButtonLocked;
	Play(0.6f, menu);
	Console.WriteLine(button.name + " pressed: " + locked + ", at 1.1 s " + load.ButtonLocked + "; Panel " + panel.activeSelf + ", Options " + options.activeSelf);
}

Console.WriteLine("== First level unlock");
string key = string.Format(ButtonLevelZone.PROF_KEY, "level1_1");
Console.WriteLine(key + " before: " + PlayerPrefs.GetInt(key, 0));
Play(dt, Create("Unlock", null, Vector3.zero).AddComponent<FirstLevelUnlock>().gameObject);
Console.WriteLine(key + " after: " + PlayerPrefs.GetInt(key, 0));

Console.WriteLine("== Moving platform");
GameObject platform = Create("Platform", null, new Vector3(10, 0, 0));
fxMove move = platform.AddComponent<fxMove>();
move.timeToMove = 0.5f;
move.stopTime = 0.5f;
move.offsetTime = 0.2f;
Create("0", platform, new Vector3(10, 0, 0));
Create("1", platform, new Vector3(14, 0, 0));
GameObject body = Create("Body", platform, new Vector3(10, 0, 0));
body.AddComponent<Rigidbody>();

for(int i = 0; i < 6; i++)
{
	Play(1f, platform);
	Console.WriteLine((i + 1) + " s: body at " + body.transform.position);
}

Console.WriteLine("== Rotators");
fxRotate swing = Create("Swing", null, Vector3.zero).AddComponent<fxRotate>();
swing.startRotation = Vector3.up;
swing.stopRotation = Vector3.right;
swing.timeToMove = 2;
swing.linearMove = false;
swing.gameObject.AddComponent<Rigidbody>();
fxRotate spin = Create("Spin", null, Vector3.zero).AddComponent<fxRotate>();
spin.moveBetweenVectors = false;
spin.timeToMove = 90;
spin.gameObject.AddComponent<Rigidbody>();

for(int i = 0; i < 4; i++)
{
	Play(0.5f, swing.gameObject, spin.gameObject);
	Console.WriteLine((i + 1) * 0.5f + " s: Swing up " + swing.rigidbody.rotation * Vector3.up + ", Spin up " + spin.rigidbody.rotation * Vector3.up);
}

Console.WriteLine("== Spline");
fx_spline spline = Create("Spline", null, Vector3.zero).AddComponent<fx_spline>();
spline.density = 8;
Create("a", spline.gameObject, new Vector3(0, 0, 0));
Create("b", spline.gameObject, new Vector3(4, 0, 0));
Create("c", spline.gameObject, new Vector3(4, 0, 4));
Create("d", spline.gameObject, new Vector3(0, 0, 4));
spline.CreateSpline();
Transform box = spline.transform.FindChild(fx_spline.SPLINES_BOX);
Console.WriteLine(box.childCount + " points: " + string.Join(" ", box.Cast<Transform>().Select(point => point.position)));

fx_splineMove follower = Create("Follower", null, Vector3.zero).AddComponent<fx_splineMove>();
follower.fxSpline = spline;
follower.timeRun = 2;
follower.gameObject.AddComponent<Rigidbody>();

for(int i = 0; i < 4; i++)
{
	Play(1f, follower.gameObject);
	Console.WriteLine((i + 1) + " s: follower at " + follower.transform.position);
}

Console.WriteLine("== Collider view");
Fx_ColliView2 view = Create("View", null, Vector3.zero).AddComponent<Fx_ColliView2>();
view.mat = new Material();
Create("Wall", view.gameObject, new Vector3(0, 0, 0)).AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
BoxCollider floor = Create("Floor", view.gameObject, new Vector3(0, -1, 0)).AddComponent<BoxCollider>();
floor.size = new Vector3(-3, 1, -2);
floor.center = new Vector3(0, 0.5f, 0);
Play(dt, view.gameObject);

foreach(Transform child in view.transform)
{
	Console.WriteLine(child.name + " mesh: " + string.Join(" ", child.GetComponent<MeshFilter>().mesh.vertices));
}

Console.WriteLine("== Gizmos");
spline.OnDrawGizmos();
move.OnDrawGizmos();
swing.OnDrawGizmos();
view.OnDrawGizmos();

GameObject Create(string name, GameObject parent, Vector3 position)
{
	GameObject go = new GameObject(name);
	go.transform.parent = parent == null ? null : parent.transform;
	go.transform.position = position;
	return go;
}

Button AddButton(string name, GameObject parent, Button.ButtonType type)
{
	Button button = Create(name, parent, Vector3.zero).AddComponent<Button>();
	button.gameObject.AddComponent<MeshRenderer>();
	button.type = type;
	button.closeWhenShow = new GameObject[0];
	return button;
}

void Play(float seconds, params GameObject[] objects)
{
	for(int i = 0; i < Math.Round(seconds / dt); i++)
	{
		PlayerLoop.Frame(dt, objects);
	}
}
