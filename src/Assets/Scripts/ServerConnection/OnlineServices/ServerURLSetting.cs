using System;

//Points every server address the game names at the server given by the environment variable ARMORBLITZ_SERVER_URL
//(a base URL such as http://127.0.0.1:8080); the path of the game's address is kept.
public static class ServerURLSetting
{
    public static string defaultURL = "http://127.0.0.1:8080";

    public static string map_url(string gameURL)
    {
        string baseURL = Environment.GetEnvironmentVariable("ARMORBLITZ_SERVER_URL");
        if (string.IsNullOrEmpty(baseURL))
        {
            baseURL = defaultURL;
        }

        int pathStart = gameURL.IndexOf('/', gameURL.IndexOf("://") + 3);
        return baseURL.TrimEnd('/') + (pathStart < 0 ? "/" : gameURL.Substring(pathStart));
    }
}
