// Stand-in for the Google Play Games plugin's namespace, written for this project. The game only names it in a
// `using` line (GPGAchievementManager); a C# namespace needs a type, so it holds one unused internal placeholder.
namespace GooglePlayGames { internal static class Placeholder { } }
