// Stand-in for Stan's Assets Android Native AndroidSocialGate (Android share sheet), written for this project.
// There is no Android here: it keeps the last share request and logs a line.
using UnityEngine;

public static class AndroidSocialGate
{
    public static string LastCaption, LastMessage, LastPackageNamePattern;
    public static Texture2D LastTexture;

    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        LastCaption = caption;
        LastMessage = message;
        LastTexture = texture;
        LastPackageNamePattern = packageNamePattern;
        Debug.Log("AndroidSocialGate: share \"" + caption + "\": " + message);
    }
}
