using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs, a seeded Random and the scene that the example builds,
/// and plays it with the example's commands.
/// </summary>
public abstract class GameTest
{
	protected readonly StringWriter screen = new StringWriter();

	protected GameTest()
	{
		Host.Reset(7);
		Scenes.Register();
	}

	protected void Load(string scene = "Game") { Commands.Load(scene); }

	protected void Run(params string[] lines)
	{
		foreach (string line in lines) Commands.Run(line, screen);
	}

	protected string Show()
	{
		screen.GetStringBuilder().Clear();
		Run("show");
		return screen.ToString();
	}

	protected static Player Player { get { return Player.Instance; } }

	protected static T Ability<T>() where T : Ability { return Player.GetAbility<T>(); }

	protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	// Steers with the joystick until the player stands within reach of the point.
	protected void WalkTo(Vector3 point, float reach = 0.5f)
	{
		for (int i = 0; i < 600; i++)
		{
			Vector3 local = Player.transform.InverseTransformDirection(point - Player.transform.position);
			local.y = 0;
			if (local.magnitude < reach) break;
			float turn = Mathf.Clamp(Mathf.Atan2(local.x, local.z), -1, 1);
			Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "axis {0} {1}", turn, local.z > 0 && Mathf.Abs(turn) < 0.5f ? Mathf.Min(1, local.z) : 0), "wait 0.04");
		}
		Run("axis 0 0");
	}
}
