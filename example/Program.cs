// Plays Unity's part: builds one scene as a scene file would, calls the editor's parts, plays frames and prints what happened.
using System;
using System.Linq;
using UnityEngine;
using static Scene;

// the menu: a panel of buttons and an options panel, under the object that locks them
GameObject menu = Create("Menu", null, Vector3.zero);
// ButtonLock reaches every ButtonSimple under Menu, including the Close button under the hidden
// Options panel.
menu.AddComponent<ButtonLock>();
GameObject panel = Create("Panel", menu, Vector3.zero);
GameObject options = Create("Options", menu, Vector3.zero);
// Hidden before any frame, so Play skips the behaviours under Options until it is shown.
options.SetActive(false);

Button show = AddButton("Show", panel, Button.ButtonType.show_this);
show.showThis = options;
show.closeWhenShow = new GameObject[] { panel };
// The tests expect a press with lockObject set to lock the other buttons under that object for a
// while, which is why Load's lock is printed after each press.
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

// Show, Close, Show again and Nothing move the panels back and forth, while Load and Exit only
// print through the Application stub. Each press gets 1.1 s of frames, and Load's lock is read at
// 0.5 s and again at 1.1 s.
foreach(Button button in new Button[] { show, close, show, nothing, load, exit })
{
	// This stands for a click: SendMessage calls OnMouseDown on each component of the button's
	// object.
	button.gameObject.SendMessage("OnMouseDown");
	Play(0.5f, menu);
	string locked = "Load locked at 0.5 s " + load.ButtonLocked;
	Play(0.6f, menu);
	Console.WriteLine(button.name + " pressed: " + locked + ", at 1.1 s " + load.ButtonLocked + "; Panel " + panel.activeSelf + ", Options " + options.activeSelf);
}

Console.WriteLine("== First level unlock");
string key = string.Format(ButtonLevelZone.PROF_KEY, "level1_1");
// Nothing has written the flag yet, so GetInt gives its default of 0.
Console.WriteLine(key + " before: " + PlayerPrefs.GetInt(key, 0));
// One frame is enough, since the player loop calls Start on the first frame it sees a behaviour.
Play(dt, Create("Unlock", null, Vector3.zero).AddComponent<FirstLevelUnlock>().gameObject);
Console.WriteLine(key + " after: " + PlayerPrefs.GetInt(key, 0));

Console.WriteLine("== Moving platform");
// The body starts at x 7, beside markers at 10 and 14. The tests expect it to hold still through
// offsetTime and to rest for stopTime at an end.
fxMove move = CreatePlatform();
move.stopTime = 0.5f;
move.offsetTime = 0.2f;

// Each step is 100 frames of dt, and only the platform and its children are played.
for(int i = 0; i < 6; i++)
{
	Play(1f, move.gameObject);
	Console.WriteLine((i + 1) + " s: body at " + move.transform.FindChild("Body").position);
}

Console.WriteLine("== Rotators");
fxRotate swing = Create("Swing", null, Vector3.zero).AddComponent<fxRotate>();
swing.startRotation = Vector3.up;
swing.stopRotation = Vector3.right;
swing.timeToMove = 2;
swing.linearMove = false;
// Without a Rigidbody, the print below would read rigidbody as null.
swing.gameObject.AddComponent<Rigidbody>();
fxRotate spin = Create("Spin", null, Vector3.zero).AddComponent<fxRotate>();
spin.moveBetweenVectors = false;
// With moveBetweenVectors off, the tests expect a 45° turn about forward after 0.5 s at this
// timeToMove.
spin.timeToMove = 90;
spin.gameObject.AddComponent<Rigidbody>();

for(int i = 0; i < 4; i++)
{
	Play(0.5f, swing.gameObject, spin.gameObject);
	// Turning Vector3.up by each rotation shows where that object's up axis points.
	Console.WriteLine((i + 1) * 0.5f + " s: Swing up " + swing.rigidbody.rotation * Vector3.up + ", Spin up " + spin.rigidbody.rotation * Vector3.up);
}

Console.WriteLine("== Spline");
fx_spline spline = CreateSpline(8);
// Bakes the points into a child named SPLINES_BOX; the tests count 8 of them for density 8.
spline.CreateSpline();
Transform box = spline.transform.FindChild(fx_spline.SPLINES_BOX);
// Cast works here because a Transform enumerates its children.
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
Fx_ColliView2 view = CreateView();
// One frame runs Start, which the tests expect to make the box collider's width positive and to
// give it a quad mesh.
Play(dt, view.gameObject);
Console.WriteLine("Box mesh: " + string.Join(" ", view.transform.FindChild("Box").GetComponent<MeshFilter>().mesh.vertices));

Console.WriteLine("== Gizmos");
// These are the editor's calls, made by hand; each draw prints one line through the Gizmos stub.
spline.OnDrawGizmos();
move.OnDrawGizmos();
swing.OnDrawGizmos();
view.OnDrawGizmos();
