/*
 * Loads a list of promoted games and one fullscreen promotion from a remote config, falling back
 * to a config and images bundled in Resources when that download fails. Init resets the list and
 * starts LoadConfig; the config text becomes PromoGame entries, each entry's image is then
 * fetched, and Main.instance.PromoReady is called once every image is set. fullscreenGame,
 * imagesLoaded and the image counters are static, so all Promo instances share them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Promo : MonoBehaviour
{
    /// <summary>
    /// The config file and every spriteUrl are fetched relative to this.
    /// </summary>
    static string BASE_URL = "https://welrevel.example/app-promotion/memory-blocks/";

    [HideInInspector]
    public List<PromoGame> games; 

    static int toLoad;
    static int loaded;
    public static bool imagesLoaded;
    public Texture2D defaultImage;

    public void Init()
    {
        games = new List<PromoGame>();

        fullscreenGame = new PromoGame(-1);
        StartCoroutine(LoadConfig());
    }

    IEnumerator LoadConfig()
    {
        WWW www = new WWW(BASE_URL + "config.yaml");
        yield return www;

        // When the download fails, the config and images both come from Resources, so readiness is
        // signalled here at once with no image download.
        if (www.error != null)
        {
            ParseSettings((Resources.Load("Promo/config") as TextAsset).text);
            GetLocalImages();
            imagesLoaded = true;
            Main.instance.PromoReady();
            // check resources folder for promotion image files
        }
        else
        {
            ParseSettings(www.text);
            LoadImages();
        }
    }

    void GetLocalImages()
    {
        for (var i = 0; i < games.Count; i++)
        {
            var tex = Resources.Load<Texture2D>("Promo/" + games[i].spriteUrl);

            if (tex == null)
            {
                tex = defaultImage;
            }

            games[i].sprite = tex;
        }

        var fullscreenTex = Resources.Load<Texture2D>("Promo/" + fullscreenGame.spriteUrl);
        fullscreenGame.sprite = fullscreenTex != null ? fullscreenTex : defaultImage;
    }

    void ParseSettings(string text)
    {
        // Each line is one setting such as image_0: "pic.png". The key before the first colon is
        // split on underscore into a field and an id, which is a number or fullscreen. The value
        // is the text between the first pair of double quotes, so colons inside a URL value do no
        // harm.
        var lines = text.Split("\n"[0]);

        for (var i = 0; i < lines.Length; i++)
        { 
            var ar = lines[i].Split(":"[0]);

            if (ar.Length < 2)
                continue;

            var header = ar[0];

            var ar2 = lines[i].Split("\""[0]);
            // A line with no quoted value, or an empty one, leaves the field unchanged.
            if (ar2.Length < 2 || ar2[1] == string.Empty)
                continue;

            var content = ar2[1];

            var nameAr = header.Split("_"[0]);

            if (nameAr[1] == "fullscreen")
            {
                if (nameAr[0] == "name")
                {
                    fullscreenGame.name = content;
                }

                if (nameAr[0] == "image")
                {
                    fullscreenGame.spriteUrl = content;
                }

                if (nameAr[0] == "googlePlayUrl")
                {
                    fullscreenGame.googlePlayUrl = content;
                }

                if (nameAr[0] == "iTunesUrl")
                {
                    fullscreenGame.iTunesUrl = content;
                }
            }
            else
            {
                var id = Int32.Parse(nameAr[1]);

                // An entry is created only when its id equals the current count, so the first line
                // for each id must come in order from 0.
                if (games.Count == id)
                {
                    games.Add(new PromoGame(id));
                }

                if (nameAr[0] == "name")
                {
                    games[id].name = content;
                }

                if (nameAr[0] == "image")
                {
                    games[id].spriteUrl = content;
                }

                if (nameAr[0] == "googlePlayUrl")
                {
                    games[id].googlePlayUrl = content;
                }

                if (nameAr[0] == "iTunesUrl")
                {
                    games[id].iTunesUrl = content;
                }
            }
        }
    }

    public static PromoGame fullscreenGame;
    void LoadImages()
    {
        // Each LoadImage bumps toLoad before its first yield, and StartCoroutine runs it up to
        // that yield at once. toLoad therefore holds the full count before any download finishes:
        // with three games it reaches 4, and readiness waits for the fourth image.
        StartCoroutine(LoadImage(-1, BASE_URL + fullscreenGame.spriteUrl));

        for (var i = 0; i < games.Count; i++)
        {
            var game = games[i];
            StartCoroutine(LoadImage(i, BASE_URL + game.spriteUrl));
        }
    }

    IEnumerator LoadImage(int id, string url)
    {
        toLoad++;
        WWW www = new WWW(url);
        yield return www;
        // An id of -1 marks the fullscreen image. A null texture falls back to defaultImage.
        if (id > -1)
        {
            games[id].sprite = www.texture != null? www.texture : defaultImage;
        }
        else
        {
            fullscreenGame.sprite = www.texture != null? www.texture : defaultImage;
        }
        loaded++;
        if (loaded == toLoad)
        {
            imagesLoaded = true;
            Main.instance.PromoReady();
        }
    }
}

public class PromoGame
{
    public int id;
    public string name;
    public Texture2D sprite;
    public string spriteUrl;
    public string googlePlayUrl;
    public string iTunesUrl;

    public PromoGame(int id = -1)
    {
        this.id = id;
    }
}
