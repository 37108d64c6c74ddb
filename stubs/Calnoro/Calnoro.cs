// A plain stand-in of the Calnoro sign-in platform (player accounts and the Skill Arcade UI): not the
// platform. No player is signed in unless a test's own call signs one in; the UI says on standard
// output what it would show.
using System;

namespace Calnoro.Net
{
	public static class WebComms
	{
		internal static string signedInSkid;

		public static bool LoggedIn() { return signedInSkid != null; }

		/// <summary>For a test only: signs a player in, or out with null.</summary>
		public static void SignInForTest(string skid) { signedInSkid = skid; }
	}

	public static class CurrentSkiller
	{
		public static string GetSkid() { return WebComms.signedInSkid; }
	}
}

namespace Calnoro.SkillArcade
{
	public static class GameIdentifiers
	{
		public static string bronzeBadgeCompletedTag = "_bronzeBadgeCompleted";
		public static string silverBadgeCompletedTag = "_silverBadgeCompleted";
	}

	public class SkillArcadeUIManager
	{
		public static readonly SkillArcadeUIManager instance = new SkillArcadeUIManager();

		public void ShowMainButton() { Console.WriteLine("[Skill Arcade] main button shown"); }
		public void HideMainButton() { Console.WriteLine("[Skill Arcade] main button hidden"); }
		public void ShowSignInPrompt() { Console.WriteLine("[Skill Arcade] sign-in prompt shown"); }
	}
}
