/*
 * Runs the game's door, lattice, falling-body and player components through Engine.Frame at a
 * fixed 0.02 step per frame. Each test first resets the engine's static world, then builds its
 * objects by hand and wires the fields each component uses. It drives them by message, by field or
 * by direct call, then checks positions, angles, constraints and sound events after a set number
 * of frames. Speeds are read from the first frame's change and limits from where a longer run
 * stops.
 */
using UnityEngine;
using Xunit;

// The jobs of the game's small scene classes, run through the engine stand-in's frame loop.
public class EngineJobsTests
{
	/// <summary>
	/// Creates a named object and returns the component added to it, with the object through g.
	/// </summary>
	static T Make<T>(string name, out GameObject g) where T : Component
	{
		g = new GameObject(name);
		return g.AddComponent<T>();
	}

	static GameObject Child(GameObject p, string name)
	{
		GameObject c = new GameObject(name);
		c.transform.parent = p.transform;
		return c;
	}

	/// <summary>
	/// Sixty frames are 1.2 seconds.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(0.02f); }

	/// <summary>
	/// DontRequireReceiver lets the message reach an object that has no handler without an error.
	/// </summary>
	static void Switch(GameObject g, int n) => g.SendMessage("setSwitch", n, SendMessageOptions.DontRequireReceiver);

	[Fact]
	public void SlidingDoorOpensAtItsSpeedStopsOnTargetAndCloses()
	{
		Engine.Reset();
		tobira d = Make<tobira>("tobira", out GameObject g);
		d.dr = Child(g, "dr");
		d.dl = Child(g, "dl");
		g.AddComponent<AudioSource>();
		d.se = new AudioClip();
		Switch(g, 1);
		Frames(1);
		// One frame moves the right leaf 0.02, one unit a second. Sixty more frames would reach
		// 1.2, but m stops at 1.1.
		Assert.Equal(0.02f, d.dr.transform.localPosition.x, 4);
		Frames(60);
		Assert.Equal(1.1f, d.m);
		Assert.Equal(1.1f, d.dr.transform.localPosition.x, 4);
		Assert.Equal(-1.1f, d.dl.transform.localPosition.x, 4);
		Switch(g, 0);
		Frames(60);
		Assert.Equal(0f, d.m);
		Assert.Equal(0f, d.dl.transform.localPosition.x, 4);
		// Two switches so far, one opening and one closing, and one sound event for each.
		Assert.Equal(2, AudioSource.events.Count);
		d.t = 1;
		Switch(g, 2); // wide door, at once and silent
		Frames(1);
		// With t = 1 the target is 1.6, and it is reached in a single frame.
		Assert.Equal(1.6f, d.m);
		Assert.Equal(1.6f, d.dr.transform.localPosition.x, 4);
		Assert.Equal(2, AudioSource.events.Count);
	}

	[Fact]
	public void SwingingDoorTurnsItsLeavesNinetyDegreesOppositeWays()
	{
		Engine.Reset();
		tobita0 d = Make<tobita0>("tobita0", out GameObject g);
		d.dr = Child(g, "dr");
		d.dl = Child(g, "dl");
		Switch(g, 1);
		Frames(1);
		// 1.8 degrees in one 0.02 frame is 90 a second, and the leaves stop at 90. The left leaf's
		// 270 is the same turn the other way.
		Assert.Equal(1.8f, d.dr.transform.rotation.eulerAngles.y, 2);
		Frames(60);
		Assert.Equal(90f, d.m);
		Assert.Equal(90f, d.dr.transform.rotation.eulerAngles.y, 2);
		Assert.Equal(270f, d.dl.transform.rotation.eulerAngles.y, 2);
		Switch(g, 0);
		Frames(60);
		Assert.Equal(0f, d.m);
		Assert.Equal(1f, Mathf.Abs(d.dl.transform.rotation.w), 4); // back to no turn
	}

	[Fact]
	public void LatticeSlidesOneUnitAndBackAndSwitchTwoStartsItsAnimator()
	{
		Engine.Reset();
		kousi k = Make<kousi>("kousi", out GameObject g);
		Animator a = g.AddComponent<Animator>();
		a.enabled = false;
		// The lattice starts at x = 3, so switch 1 takes it to 4 and switch 0 brings it back.
		g.transform.localPosition = new Vector3(3, 0, 0);
		Switch(g, 1);
		Frames(60);
		Assert.Equal(1f, k.CurrentOffset);
		Assert.Equal(4f, g.transform.localPosition.x, 4);
		Switch(g, 0);
		Frames(60);
		Assert.Equal(3f, g.transform.localPosition.x, 4);
		Switch(g, 2);
		// Switch 2 turns on the Animator that was off and sets the target offset back to 0.
		Assert.True(a.enabled);
		Assert.Equal(0f, k.TargetOffset);
	}

	[Fact]
	public void FallingBodyKeepsFallingUntilGroundNamedHitHoldsIt()
	{
		Engine.Reset();
		new GameObject("cmr").tag = "MainCamera";
		Child(new GameObject("PLR"), "PLR_view");
		GameObject floor = new GameObject("floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(20, 10, 20);
		// The floor is 10 high and centred at -5, so its top is y = 0, and the one-unit box comes
		// to rest at 0.5.
		floor.transform.position = new Vector3(0, -5, 0);
		FallingBody b = Make<FallingBody>("box", out GameObject g);
		g.AddComponent<Rigidbody>();
		g.AddComponent<BoxCollider>();
		g.transform.position = new Vector3(0, 2, 0);
		Frames(1);
		g.SendMessage("setAct", true);
		Frames(20);
		Assert.True(b.fall); // stands on the floor, but it is not ground
		// With no ground under it, acc keeps growing past 20 while the floor holds the box up.
		Assert.True(b.acc > 20);
		Assert.Equal(0.5f, g.transform.position.y, 1);
		floor.name = "hit";
		Frames(3);
		Assert.False(b.fall);
		Assert.Equal(1f, b.LastGroundNormalY);
		Assert.Equal(0f, b.acc);
		Assert.Equal(0.5f, g.transform.position.y, 1);
		// On ground, X and Z are frozen, and only the height is left free.
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, g.rigidbody.constraints);
	}

	[Fact]
	public void PlayerTurnsInStepsThenMovesAlongItsYawAndLooksAtATarget()
	{
		Engine.Reset();
		new GameObject("cmr").tag = "MainCamera";
		PlayerController p = Make<PlayerController>("PLR", out GameObject g);
		Rigidbody rb = g.AddComponent<Rigidbody>();
		rb.useGravity = false;
		p.ico = Child(g, "ico");
		p.ico.AddComponent<SpriteRenderer>();
		p.AlertIcon = Child(g, "AlertIcon");
		p.AlertIcon.AddComponent<SpriteRenderer>();
		p.FrameSprites = new Sprite[24];
		Frames(1);
		p.act = true;
		for (int i = 1; i <= 4; i++)
		{
			// Each call turns at most 22.5 degrees toward 90, so four calls reach 90, and no call
			// in the loop gives the body any velocity.
			p.MoveAlongYaw(90);
			Assert.Equal(22.5f * i, g.transform.rotation.eulerAngles.y, 2);
		}
		Frames(1);
		Assert.Equal(Vector3.zero, new Vector3(rb.velocity.x, 0, rb.velocity.z));
		p.MoveAlongYaw(100); // within a step: taken at once, and it moves
		Frames(1);
		Assert.Equal(100f, g.transform.rotation.eulerAngles.y, 2);
		// Speed 160 along the yaw: x is 160·sin and z is 160·cos, so yaw 0 points along +z.
		Assert.Equal(160f * Mathf.Sin(100 * Mathf.PI / 180), rb.velocity.x, 2);
		Assert.Equal(160f * Mathf.Cos(100 * Mathf.PI / 180), rb.velocity.z, 2);
		rb.velocity = Vector3.zero;
		GameObject t = new GameObject("t");
		// The target lies along -x, yaw 270. From 100 the first frame turns one step to 122.5, and
		// eight steps cover the 170 degrees, so eleven frames end at 270.
		t.transform.position = g.transform.position + new Vector3(-5, 0, 0);
		p.LookAt(t.transform);
		Frames(1);
		Assert.Equal(122.5f, g.transform.rotation.eulerAngles.y, 2);
		Frames(10);
		Assert.Equal(270f, g.transform.rotation.eulerAngles.y, 2);
	}
}
