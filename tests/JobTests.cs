/*
 * Builds small scenes with Scene's helpers, plays them in frames of dt, and checks the menu
 * buttons, the level unlock, the collider view, the platform, the rotators and the spline against
 * exact values. Play and Press often run with no objects, which only moves coroutines along, so a
 * press's effects are read at set times after it. Output swaps Console.Out to catch what the stubs
 * print for Application and Gizmos calls, and Calls sums those lines by kind and colour. Expected
 * strings follow the stubs' trimmed number format.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

// the engine's Time, PlayerPrefs, coroutines and Console are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	#region menu buttons

	[Fact]
	public void ButtonPress_BlinksThenShowsAndHides()
	{
		GameObject panel = Create("Panel", null, Vector3.zero);
		GameObject options = Create("Options", null, Vector3.zero);
		options.SetActive(false);
		Button button = AddButton("Button", panel, Button.ButtonType.show_this);
		button.showThis = options;
		button.closeWhenShow = new GameObject[] { panel };

		// No frame has run yet, but StartCoroutine already ran the coroutine up to its first
		// yield, so the blink and the lock show at once.
		button.gameObject.SendMessage("OnMouseDown");
		Assert.False(button.renderer.enabled);
		Assert.True(button.ButtonLocked);
		// With no objects, Play only moves coroutines along; after 0.1 s the renderer is back on.
		Play(0.1f);
		Assert.True(button.renderer.enabled);
		// At 0.45 s after the press, nothing has switched yet.
		Play(0.35f);
		Assert.True(!options.activeSelf && panel.activeSelf);
		// This brings the time to 0.5 s, when Options shows, Panel hides and the lock is gone.
		Play(0.05f);
		Assert.True(options.activeSelf && !panel.activeSelf);
		Assert.True(button.renderer.enabled);
		Assert.False(button.ButtonLocked);
	}

	[Fact]
	public void ButtonPress_ActsByTypeAndExitQuitsOnly()
	{
		GameObject target = Create("Target", null, Vector3.zero);
		Button close = AddButton("Close", null, Button.ButtonType.close_this);
		close.closeThis = target;
		// Press runs 0.6 s of frames, past the 0.5 s at which the first test sees a press act.
		Press(close);
		Assert.False(target.activeSelf);

		target.SetActive(true);
		GameObject shown = Create("Shown", null, Vector3.zero);
		Button nothing = AddButton("Nothing", null, Button.ButtonType.nothing);
		nothing.closeWhenShow = new GameObject[] { target };
		nothing.showThis = shown;
		shown.SetActive(false);
		// A nothing-type button still hides its closeWhenShow objects but shows nothing, even
		// though showThis is set.
		Press(nothing);
		Assert.True(!target.activeSelf && !shown.activeSelf);

		Button load = AddButton("Load", null, Button.ButtonType.load_scene);
		load.loadScene = "level1_2";
		// Output catches only the lines printed while the press runs, and the Application stub
		// prints the load.
		Assert.Equal(new[] { "Application.LoadLevel level1_2" }, Output(() => Press(load)));

		Button exit = AddButton("Exit", null, Button.ButtonType.show_this);
		// The type is show_this but isExit is set; only Quit is printed and Shown stays hidden, so
		// isExit wins over the type.
		exit.isExit = true;
		exit.showThis = shown;
		Assert.Equal(new[] { "Application.Quit" }, Output(() => Press(exit)));
		Assert.False(shown.activeSelf);
	}

	[Fact]
	public void ButtonPress_LocksTheMenuForASecond()
	{
		GameObject menu = Create("Menu", null, Vector3.zero);
		menu.AddComponent<ButtonLock>();
		GameObject panel = Create("Panel", menu, Vector3.zero);
		Button pressed = AddButton("Pressed", panel, Button.ButtonType.nothing);
		Button other = AddButton("Other", menu, Button.ButtonType.nothing);
		Button hidden = AddButton("Hidden", panel, Button.ButtonType.nothing);

		other.gameObject.SendMessage("OnMouseDown");
		Play(0.5f);
		// A press by a button with no lockObject locks no other button.
		Assert.False(pressed.ButtonLocked);

		// hiding its own panel, then the menu, ends the lock too
		pressed.lockObject = menu;
		pressed.closeWhenShow = new GameObject[] { panel };
		pressed.gameObject.SendMessage("OnMouseDown");
		Play(0.5f);
		// With lockObject set to Menu, Other, which sits straight under Menu, is locked 0.5 s
		// after the press.
		Assert.True(other.ButtonLocked);
		other.gameObject.SendMessage("OnMouseDown");
		// Pressing a locked button does nothing: its renderer stays on and it does not blink.
		Assert.True(other.renderer.enabled);
		Play(0.6f);
		// By 1.1 s the lock is gone for Hidden as well, even though Hidden sits under the panel
		// that is now hidden.
		Assert.False(other.ButtonLocked || hidden.ButtonLocked);

		// Brings back the panel that the previous press hid.
		panel.SetActive(true);
		// Hiding Menu sends OnDisable to its ButtonLock, which clears every lock beneath it.
		pressed.closeWhenShow = new GameObject[] { menu };
		Press(pressed);
		Play(0.5f);
		Assert.False(other.ButtonLocked || hidden.ButtonLocked);
	}

	#endregion

	#region first level unlock

	[Theory]
	[InlineData(0, 1)]
	[InlineData(5, 5)]
	public void FirstLevelUnlock_SetsAnUnsetFlagOnly(int before, int after)
	{
		string key = string.Format(ButtonLevelZone.PROF_KEY, "level1_1");
		// Each case writes its own starting value first, because PlayerPrefs keeps its values
		// across the tests in a run.
		PlayerPrefs.SetInt(key, before);

		PlayerLoop.Frame(dt, Create("Unlock", null, Vector3.zero).AddComponent<FirstLevelUnlock>().gameObject);

		// The default is -1, so a missing key cannot pass for either expected value.
		Assert.Equal(after, PlayerPrefs.GetInt(key, -1));
	}

	#endregion

	#region collider view

	[Fact]
	public void ColliView_Start_MakesAQuadOnEachCollider()
	{
		Fx_ColliView2 view = CreateView();
		BoxCollider coll = view.transform.FindChild("Box").GetComponent<BoxCollider>();
		// Added beforehand; the test expects the view to keep this MeshFilter rather than add
		// another.
		MeshFilter kept = coll.gameObject.AddComponent<MeshFilter>();

		PlayerLoop.Frame(dt, view.gameObject);

		// The width of -2 has been made positive.
		Assert.Equal("(2, 1, 4)", coll.size.ToString());
		Assert.Same(kept, coll.GetComponent<MeshFilter>());
		Assert.Same(view.mat, coll.GetComponent<MeshRenderer>().material);
		// Centre (0, 1, 1) and size (2, 1, 4) give x ±1, y 1 ± 0.5 and z 1 + 4 / 2 = 3. The result
		// is a quad on the collider's far z face, in Box's own space, since Box's x of 3 does not
		// appear.
		Assert.Equal("(1, 0.5, 3) (1, 1.5, 3) (-1, 0.5, 3) (-1, 1.5, 3)", string.Join(" ", kept.mesh.vertices));
		// Two triangles, 2-1-0 and 3-1-2, over those four corners.
		Assert.Equal(new[] { 2, 1, 0, 3, 1, 2 }, kept.mesh.triangles);
	}

	[Fact]
	public void ColliView_Gizmos_DrawACubeForEachCollider()
	{
		// No frame runs, so the collider's width is still -2, yet the cube is drawn with size (2,
		// 1, 4). Its centre (3, 1, 1) is Box's x of 3 plus the centre (0, 1, 1).
		Assert.Equal(new[] { "Gizmos.DrawCube (3, 1, 1) (2, 1, 4) RGBA(0.1, 1, 0, 0.2)" }, Output(CreateView().OnDrawGizmos));
	}

	#endregion

	#region moving platform

	[Theory]
	[InlineData(false, 10.586f)]
	[InlineData(true, 11f)]
	public void Platform_MovesBetweenMarkers(bool linear, float x)
	{
		fxMove move = CreatePlatform();
		move.isLinearMove = linear;

		Play(0.5f, move.gameObject);

		// Compared to 2 decimal places.
		Assert.Equal(x, move.transform.FindChild("Body").position.x, 2);
	}

	[Fact]
	public void Platform_WaitsOffsetAndRestsAtAnEnd()
	{
		fxMove move = CreatePlatform();
		move.isLinearMove = true;
		move.offsetTime = 0.3f;
		move.stopTime = 0.5f;
		Transform body = move.transform.FindChild("Body");

		Play(0.3f, move.gameObject);
		// Through the 0.3 s offset, the body keeps its start x of 7.
		Assert.Equal(7f, body.position.x);
		Play(1.8f, move.gameObject);
		float stop = body.position.x;
		// At 2.1 s in, the body is near the far marker at 14.
		Assert.True(stop > 13.5f);
		Play(0.45f, move.gameObject);
		// It holds exactly still for 0.45 s, inside the 0.5 s stopTime, and moves again within 0.2
		// s more.
		Assert.Equal(stop, body.position.x);
		Play(0.2f, move.gameObject);
		Assert.NotEqual(stop, body.position.x);
	}

	[Fact]
	public void Platform_Gizmos_MarkStartAndStop()
	{
		fxMove move = CreatePlatform();

		// Marker 1 gets a white sphere and marker 2 a red one, both of radius 0.1, at their world
		// positions.
		Assert.Equal(new[] { "Gizmos.DrawSphere (10, 0, 0) 0.1 RGBA(1, 1, 1, 1)", "Gizmos.DrawSphere (14, 0, 0) 0.1 RGBA(1, 0, 0, 1)" }, Output(move.OnDrawGizmos));

		// no "3", then no number at all: no gizmo, no error
		move.transform.FindChild("1").name = "a";
		Assert.Empty(Output(move.OnDrawGizmos));
		// A frame with marker 1 gone must also pass without an exception from Start or Update.
		Play(dt, move.gameObject);
		move.transform.FindChild("2").name = "b";
		Assert.Empty(Output(move.OnDrawGizmos));
	}

	#endregion

	#region rotator

	[Fact]
	public void Rotator_SwingsUpBetweenVectors()
	{
		fxRotate rotate = Create("Swing", null, Vector3.zero).AddComponent<fxRotate>();
		rotate.gameObject.AddComponent<Rigidbody>();
		rotate.startRotation = Vector3.up;
		// The vector has length 2, but the expected up at 1 s is (1, 0, 0), so only its direction
		// counts.
		rotate.stopRotation = new Vector3(2, 0, 0);
		rotate.timeToMove = 2;
		rotate.linearMove = false;

		Play(0.25f, rotate.gameObject);
		// 0.228 is about sin 13°, less than the 22.5° that a quarter of the 90° turn would be
		// after a quarter of the way to the stop.
		Assert.Equal("(0.228, 0.974, 0)", Up(rotate));
		Play(0.75f, rotate.gameObject);
		// At 1 s, half of timeToMove 2, up has reached the stop vector; at 2 s it is back at the
		// start.
		Assert.Equal("(1, 0, 0)", Up(rotate));
		Play(1f, rotate.gameObject);
		Assert.Equal("(0, 1, 0)", Up(rotate));
	}

	[Theory]
	[InlineData(false, "(-0.707, 0.707, 0)")]
	[InlineData(true, "(0.707, 0.707, 0)")]
	public void Rotator_SpinsAboutForward(bool opposite, string up)
	{
		fxRotate rotate = Create("Spin", null, Vector3.zero).AddComponent<fxRotate>();
		rotate.gameObject.AddComponent<Rigidbody>();
		rotate.moveBetweenVectors = false;
		rotate.opposite = opposite;
		rotate.timeToMove = 90;

		Play(0.5f, rotate.gameObject);

		Assert.Equal(up, Up(rotate));
	}

	[Fact]
	public void Rotator_Gizmos_PointToBothVectors()
	{
		// Each line runs from the position (1, 1, 1) to the position plus its vector cut to length
		// 1: (1, 2, 1) in white for the start and (2, 1, 1) in red for the stop.
		fxRotate rotate = Create("Swing", null, new Vector3(1, 1, 1)).AddComponent<fxRotate>();
		rotate.startRotation = new Vector3(0, 2, 0);
		rotate.stopRotation = new Vector3(3, 0, 0);

		Assert.Equal(new[]
		{
			"Gizmos.DrawLine (1, 1, 1) (1, 2, 1) RGBA(1, 1, 1, 1)",
			"Gizmos.DrawSphere (1, 2, 1) 0.05 RGBA(1, 1, 1, 1)",
			"Gizmos.DrawLine (1, 1, 1) (2, 1, 1) RGBA(1, 0, 0, 1)",
			"Gizmos.DrawSphere (2, 1, 1) 0.05 RGBA(1, 0, 0, 1)",
		}, Output(rotate.OnDrawGizmos));
	}

	#endregion

	#region spline

	[Fact]
	public void Spline_Bake_PassesThroughTheNodesAndCloses()
	{
		fx_spline spline = CreateSpline(8);

		spline.CreateSpline();

		Transform box = spline.transform.FindChild(fx_spline.SPLINES_BOX);
		// Density 8 gives 8 baked points, the first named x_1.
		Assert.Equal(8, box.childCount);
		Assert.Equal("x_1", box.GetChild(0).name);
		// Points 1, 3, 5 and 7 fall on nodes b, c, d and a, so there are two points per side and
		// the path closes on a. Point 0 at (2, 0, -0.5) bulges outside side a-b, so the path
		// curves through the nodes.
		Assert.Equal("(2, 0, -0.5) (4, 0, 0) (4, 0, 4) (0, 0, 4) (0, 0, 0)", string.Join(" ", new[] { 0, 1, 3, 5, 7 }.Select(i => box.GetChild(i).position)));
	}

	[Fact]
	public void Spline_Bake_WithOneNode_BakesNothing()
	{
		fx_spline spline = Create("Spline", null, Vector3.zero).AddComponent<fx_spline>();
		Create("a", spline.gameObject, Vector3.zero);

		spline.CreateSpline();

		// With one node, nothing is baked and no SPLINES_BOX child is added, so the node stays the
		// only child.
		Assert.Equal(1, spline.transform.childCount);
	}

	[Fact]
	public void Spline_Gizmos_PreviewThenBakedBox()
	{
		fx_spline spline = CreateSpline(8);

		// each kind of call with its colour, and how many
		Assert.Equal("8 DrawLine (1, 0, 0, 1), 8 DrawWireSphere (1, 1, 0, 1), 4 DrawSphere (0, 0, 1, 1), 3 DrawRay (1, 0, 0, 1)", Calls(spline.OnDrawGizmos));
		spline.CreateSpline();
		// After baking: only 8 cyan lines and 8 green wire spheres.
		Assert.Equal("8 DrawLine (0, 1, 1, 1), 8 DrawWireSphere (0, 1, 0, 1)", Calls(spline.OnDrawGizmos));
	}

	[Theory]
	[InlineData(fx_splineMove.MoveType.close, 4, "(4, 0, 0.92)")]
	[InlineData(fx_splineMove.MoveType.close, 15, "(0.45, 0, 0)")]
	[InlineData(fx_splineMove.MoveType.open, 4, "(3.12, 0, 4)")]
	[InlineData(fx_splineMove.MoveType.pingPong, 4, "(0.96, 0, 3.969)")]
	public void SplineFollower_RunsThePointsByMoveType(fx_splineMove.MoveType type, float timeRun, string position)
	{
		fx_spline spline = CreateSpline(4);
		spline.CreateSpline();
		fx_splineMove follower = Create("Follower", null, Vector3.zero).AddComponent<fx_splineMove>();
		follower.gameObject.AddComponent<Rigidbody>();
		follower.fxSpline = spline;
		follower.moveType = type;
		follower.timeRun = timeRun;
		follower.offsetTime = 0.5f;

		Play(0.5f, follower.gameObject);
		// When the 0.5 s offset ends, the follower stands on the first baked point; the next 4.25
		// s give each case its expected point.
		Assert.Equal("(4, 0, 0)", follower.transform.position.ToString());
		Play(4.25f, follower.gameObject);
		Assert.Equal(position, follower.transform.position.ToString());
	}

	#endregion

	#region scene

	/// <summary>
	/// Runs 0.6 s of frames with no objects, so waiting coroutines run but no behaviour gets Start
	/// or Update.
	/// </summary>
	static void Press(Button button)
	{
		button.gameObject.SendMessage("OnMouseDown");
		Play(0.6f);
	}

	/// <summary>
	/// Where the up axis points under the body's rotation, to three decimals.
	/// </summary>
	static string Up(fxRotate rotate) => (rotate.rigidbody.rotation * Vector3.up).ToString();

	/// <summary>
	/// Take "Gizmos.DrawLine (0, 0, 0) (1, 0, 0) RGBA(1, 0, 0, 1)": the first word minus its
	/// 7-letter "Gizmos." gives DrawLine, and the text from the last "(" gives the colour, so the
	/// key is "DrawLine (1, 0, 0, 1)". The groups keep the order in which they were first seen.
	/// </summary>
	static string Calls(Action draw) => string.Join(", ", Output(draw).GroupBy(line => line.Split(' ')[0].Substring(7) + " " + line.Substring(line.LastIndexOf('('))).Select(calls => calls.Count() + " " + calls.Key));

	static string[] Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		action();
		Console.SetOut(console);
		// Empty entries are dropped, including the one after the final newline, so an action that
		// prints nothing gives an empty array.
		return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
	}

	#endregion
}
