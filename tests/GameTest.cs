using System.IO;
using System.Linq;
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

	protected static Bot[] Bots(string name) { return Find<BotManager>().bots.Where(b => b.name.StartsWith(name)).ToArray(); }

	protected void Kill(Bot bot)
	{
		for (int i = 0; i < 50 && bot.GetAbility<Health>().Value > 0; i++)
		{
			WalkTo(bot.transform.position, 1.5f);
			Run("tap Attack", "wait 0.1");
		}
	}

	// Kills the guardians of the cage and every bot that chases the player.
	protected void ClearAround(Cage cage)
	{
		WalkTo(cage.transform.position, 2);
		foreach (Bot bot in Find<BotManager>().bots.Where(b => b.isGuardian && (b.transform.position - cage.transform.position).magnitude < 6
			|| b.GetAbility<AgressiveAbility>() != null && b.GetAbility<AgressiveAbility>().activated).ToArray())
			Kill(bot);
		WalkTo(cage.transform.position, 2);
		Run("wait 10.5", "tap Open", "wait 2");
	}

	// Walks to the nearest cage, clears it and opens it.
	protected AllyAbility FreeAnAlly()
	{
		Cage cage = Object.FindObjectsOfType<Cage>().OrderBy(c => (c.transform.position - Player.transform.position).magnitude).First();
		ClearAround(cage);
		Assert.True(Scenes.bars["Progress"].gameObject.activeSelf);
		Run("wait 3.5");
		return cage.iAmBlocking;
	}

	// Chases the ally, sprinting, until the group button is there to tap; now and then it steps
	// away so that the ally enters the reach again.
	protected void Recruit(AllyAbility ally)
	{
		for (int i = 0; i < 20; i++)
		{
			Run("hold Sprint");
			if (i % 4 == 0) WalkTo(ally.transform.position + new Vector3(6, 0, 0));
			WalkTo(ally.transform.position, 1.5f);
			int said = screen.GetStringBuilder().Length;
			Run("tap Group");
			if (screen.GetStringBuilder().Length == said) break;
		}
		Run("release Sprint");
	}
}
