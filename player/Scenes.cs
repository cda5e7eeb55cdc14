using UnityEngine;

// The game's scenes and prefabs as plain builders: the game's components that a scene holds, the values and content
// that the inspector held, and no more; the stand-in's filler does the rest.
public static partial class Scenes
{
    // The host of the game's content server (kill switch, rater config), served from player/content/<host>.
    public const string ContentHost = "content.example";

    public const string Boot = "Boot";
    public static readonly string[] RaceScenes = { "Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night" };

    public static void Register()
    {
        StandIn.RegisterScene(Boot, BuildBoot);
        StandIn.RegisterScene("MainMenu", BuildMainMenu);
        StandIn.RegisterScene("loader_scene", BuildLoaderScene);
        foreach (string scene in RaceScenes)
        {
            string name = scene;
            StandIn.RegisterScene(name, () => BuildRace(name));
        }
        RegisterMenuPrefabs();
        RegisterStore();
        RegisterRacePrefabs();
    }

    static partial void RegisterMenuPrefabs();
    static partial void RegisterRacePrefabs();
}
