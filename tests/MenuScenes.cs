using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The objects each menu scene holds, as the engine would load them: the names, tags and
    /// components the scripts look up, placed apart so that each button can be tapped.
    /// </summary>
    static class MenuScenes
    {
        const string Common = "Main Camera: Camera tag=MainCamera\nFader: SpriteRenderer\n"
            + "BackButton:\n  Body: BoxCollider2D\n    Background: SpriteRenderer\n";

        const string Stars = "Stars:\n  Text: TextMesh\n  BorderText1..5: TextMesh\n";

        const string Eye = "Eyelid: SpriteRenderer\nEyelid2: SpriteRenderer\nPupil: SpriteRenderer";

        static readonly string Slider = "  Filler:\n  FillerBorder:\n  Percentage: TextMesh MeshRenderer\n"
            + "  Knob: BoxCollider2D Animator\n    Face: Face\n      LeftEye:\n" + Indent(4, Eye)
            + "      RightEye:\n" + Indent(4, Eye);

        /// <summary>
        /// The children of a level view (LevelButton), one level deep.
        /// </summary>
        public const string LevelViewParts = @"
  Star1..3: SpriteRenderer
    Letter: TextMesh MeshRenderer
    LetterBorder: TextMesh MeshRenderer
  ParText: TextMesh MeshRenderer
    Border1..5: TextMesh MeshRenderer
  BestText: TextMesh MeshRenderer
    Border1..5: TextMesh MeshRenderer
  LevelText: TextMesh MeshRenderer
    Border1..5: TextMesh MeshRenderer
  SubTitleText: TextMesh MeshRenderer
    Border1..5: TextMesh MeshRenderer
  Lock:
    Background: SpriteRenderer
    Texture: SpriteRenderer
    Text: TextMesh MeshRenderer
      Border: MeshRenderer
  Level: SpriteRenderer
  FillerTop: SpriteRenderer
  FillerBottom: SpriteRenderer
  Flash: SpriteRenderer
  LevelTexture: SpriteRenderer
";

        /// <summary>
        /// MainMenu: one box button tagged buttonTag at (0, 0) and a red box at (4, 0).
        /// </summary>
        public static MainMenu MainMenu(string buttonTag)
        {
            Engine.NewScene("MainMenu");
            Build("Game: MainMenu\nView: SpriteRenderer\n" + Common + BoxButton(0, "MenuButton", "tag=" + buttonTag));
            LevelScene.Box(BoxType.Bad, 4.0f, 0.0f);
            return SceneTest.Find<MainMenu>("Game");
        }

        /// <summary>
        /// Options: Back (-6, -4); music slider at (-5, 2) and sound slider at (-5, 0), their
        /// knobs at x - 5 + value; Clear data (0, -2); Yes (-2, -2) and No (2, -2).
        /// </summary>
        public static void Options()
        {
            Engine.NewScene("Options");
            Build("Game: Options\n" + Common + "MusicSlider: SliderControl\n" + Slider
                + "SoundSlider: SliderControl AudioSource\n" + Slider
                + "Frame:\n" + BoxButton(1, "ClearData") + "  ClearDataDisabled:\n" + Indent(2, Banner)
                + "Warning:\n" + Indent(1, Banner) + BoxButton(1, "YesButton") + BoxButton(1, "NoButton"));
            SceneTest.Find<SliderControl>("SoundSlider").SoundSlider = true;
            Place(("BackButton", -6, -4), ("MusicSlider", -5, 2), ("SoundSlider", -5, 0),
                ("ClearData", 0, -2), ("YesButton", -2, -2), ("NoButton", 2, -2));
        }

        /// <summary>
        /// About: Back (-6, -4); the secret panel's OK button (0, -2).
        /// </summary>
        public static void About()
        {
            Engine.NewScene("About");
            Build("Game: About\n" + Common + @"
VersionNumber: TextMesh MeshRenderer
  Border1..4: TextMesh MeshRenderer
  Shadow: TextMesh MeshRenderer
CreatedBy: MeshRenderer
  Border1..4: MeshRenderer
  Shadow: MeshRenderer
About:
Secret: Secret
  Text: MeshRenderer
  OKButton:
    Body: BoxCollider2D");
            Place(("BackButton", -6, -4), ("OKButton", 0, -2));
        }

        /// <summary>
        /// WorldSelect: world view n at (2n, 0), Back (-6, -4).
        /// </summary>
        public static WorldSelect WorldSelect()
        {
            Engine.NewScene("WorldSelect");
            Build("Game: WorldSelect\n" + Common + Stars + @"
Canvas:
WorldViews:
  WorldView1..8: WorldButton BoxCollider2D tag=WorldView
    Star:
    WorldText: TextMesh MeshRenderer
      Border1..5: TextMesh MeshRenderer
    SubTitleText: TextMesh MeshRenderer
    StarText: TextMesh MeshRenderer
      Border1..5: TextMesh MeshRenderer
    Lock:
      Border: SpriteRenderer
      Background: SpriteRenderer
      Texture: SpriteRenderer
      Text: TextMesh MeshRenderer
      TextBorder: TextMesh MeshRenderer
    FillerDark: SpriteRenderer
    FillerLight: SpriteRenderer
    Flash: SpriteRenderer");
            for (int i = 1; i <= 8; i++)
            {
                Place(("WorldView" + i, 2 * i, 0));
            }
            Place(("BackButton", -6, -4));
            return SceneTest.Find<WorldSelect>("Game");
        }

        /// <summary>
        /// LevelSelect: level view n at (2n, 0) under LevelViews at (0, 0); Prev (0, -3), Next
        /// (4, -3), Back (-6, -4).
        /// </summary>
        public static void LevelSelect()
        {
            Engine.NewScene("LevelSelect");
            Build("Game: LevelsViewer\n" + Common + Stars + "Canvas:\nNextButton: BoxCollider2D\n  Background: SpriteRenderer\n"
                + "PrevButton: BoxCollider2D\n  Background: SpriteRenderer\n"
                + "LevelViews:\n  LevelView1..6: LevelButton BoxCollider2D tag=LevelView\n" + Indent(1, LevelViewParts));
            for (int i = 1; i <= 6; i++)
            {
                Place(("LevelView" + i, 2 * i, 0));
            }
            Place(("PrevButton", 0, -3), ("NextButton", 4, -3), ("BackButton", -6, -4));
        }

        const string Banner = "Text: MeshRenderer\nShadow: MeshRenderer\nBorder1..4: MeshRenderer";

        /// <summary>
        /// A box button: the tappable Body with its label and outline, and the two poofs.
        /// </summary>
        public static string BoxButton(int depth, string name, string extra = "")
        {
            return Indent(depth, name + ": BoxButton " + extra + @"
  Body: Rigidbody2D BoxCollider2D OutOfBounds
    Background: SpriteRenderer
    Text: TextMesh MeshRenderer
    BorderText1..4: MeshRenderer
    TextShadow: MeshRenderer
  Poof1..2: SpriteRenderer Animator");
        }

        static string Indent(int depth, string text)
        {
            return Regex.Replace(text.Trim('\n'), "^", new string(' ', 2 * depth), RegexOptions.Multiline) + "\n";
        }

        /// <summary>
        /// Engine.Build, where a line "Name1..N: X" stands for Name1 to NameN, each with a copy of
        /// the lines nested under it.
        /// </summary>
        public static GameObject Build(string text)
        {
            List<string> lines = new List<string>(text.Split('\n'));
            for (int i = 0; i < lines.Count; i++)
            {
                Match range = Regex.Match(lines[i], @"^( *)(\D+)(\d)\.\.(\d)(:.*)$");
                if (range.Success)
                {
                    int end = i + 1;
                    while (end < lines.Count && lines[end].Length - lines[end].TrimStart().Length > range.Groups[1].Length)
                    {
                        end++;
                    }
                    List<string> copies = new List<string>();
                    for (int n = int.Parse(range.Groups[3].Value); n <= int.Parse(range.Groups[4].Value); n++)
                    {
                        copies.Add(range.Groups[1].Value + range.Groups[2].Value + n + range.Groups[5].Value);
                        copies.AddRange(lines.GetRange(i + 1, end - i - 1));
                    }
                    lines.RemoveRange(i, end - i);
                    lines.InsertRange(i, copies);
                }
            }
            return Engine.Build(string.Join("\n", lines));
        }

        static void Place(params (string Name, float X, float Y)[] places)
        {
            foreach ((string Name, float X, float Y) place in places)
            {
                GameObject.Find(place.Name).transform.position = new Vector3(place.X, place.Y);
            }
        }
    }
}
