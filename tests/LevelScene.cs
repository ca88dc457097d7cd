/*
 * Builds the objects of a level scene for tests from indented outline text passed to Engine.Build,
 * where each line names an object and its components and two more spaces of indent nest a child.
 * Level makes a fresh scene with View, camera, Canvas and Game, and then Box and Wall add pieces
 * at given positions. Panel, Body and Collider find parts by path. Get, Set and Call reach a
 * component's fields and methods through reflection.
 */
using System.Reflection;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The objects a level scene holds, built as the engine would on loading it: View, camera,
    /// Canvas with MainPanel, its panels and CheckingPanel, and "Game". Pieces go in after.
    /// </summary>
    static class LevelScene
    {
        /// <summary>
        /// Six spaces put the star three levels deep, under OnParPanel or LevelCompletePanel, with
        /// Ghost and Particles one level below it.
        /// </summary>
        static string Star(string name)
        {
            return "      " + name + ": StarAward Animator\n        Ghost:\n        Particles: ParticleSystem\n";
        }

        /// <summary>
        /// The star lines are spliced between the verbatim pieces, so each panel's stars sit beside
        /// its ParPanel, BonusPanel or CompletedPanel images.
        /// </summary>
        static readonly string Canvas = @"
Canvas:
  MainPanel:
    BackgroundPanel:
      Panel: Image
      MessagePanel:
        Text: Text
        Text2: Text
      NextLevelPanel:
        NextLevelButton: UnityEngine.UI.Button Image
        RestartLevelButton: UnityEngine.UI.Button Image
        LevelSelectButton: UnityEngine.UI.Button Image
    OnParPanel:
" + Star("CompletedStar") + Star("ParStar") + Star("BonusStar") + @"
      ParPanel: Image
      BonusPanel: Image
    LevelCompletePanel:
" + Star("CompletedStar") + Star("OverParStar") + @"
      CompletedPanel: Image
      OverParPanel: Image
    OverlayPanel:
    LevelDataPanel:
      Text: Text
      Text2: Text
  CheckingPanel: Checking
    Dot1:
    Dot2:
    Dot3:
    Dot4:
";

        public const string Borders = "Background: SpriteRenderer\nBorder: SpriteRenderer\nBorder2: SpriteRenderer\nBorder3: SpriteRenderer";

        public const string Poofs = "Poof1: SpriteRenderer Animator\nPoof2: SpriteRenderer Animator";

        /// <summary>
        /// Already indented four spaces, so it nests under LeftEye and RightEye, which FaceText
        /// puts at depth 1.
        /// </summary>
        const string Eye = "    Eyelid: SpriteRenderer\n    Eyelid2: SpriteRenderer\n    Pupil: SpriteRenderer";

        public const string FaceText = "Face: Face\n  LeftEye:\n" + Eye + "\n  RightEye:\n" + Eye;

        /// <summary>
        /// Lines of text as children at the given depth.
        /// </summary>
        public static string At(int depth, string text)
        {
            // For example, At(1, "A\nB") gives "  A\n  B\n": every line is shifted, not only the
            // first.
            string indent = new string(' ', depth * 2);
            return indent + text.Replace("\n", "\n" + indent) + "\n";
        }

        public static Game Level(int level)
        {
            // The scene is named after the level, so Level(1) is the scene "1" that a restart
            // reloads.
            Engine.NewScene(level.ToString());
            Engine.Build("View: SpriteRenderer\n  Overlay:");
            Engine.Build("Main Camera: Camera tag=MainCamera");
            Engine.Build(Canvas);
            return Engine.Build("Game: Game").GetComponent<Game>();
        }

        /// <summary>
        /// A box from the Box prefab, tagged and typed before its first frame.
        /// </summary>
        public static Box Box(BoxType type, float x, float y)
        {
            // Loaded from the prefab rather than built from text, so its children come from the
            // prefab.
            GameObject go = (GameObject)Object.Instantiate(Resources.Load("Box"));
            go.tag = "Box";
            go.transform.position = new Vector3(x, y);
            Box box = go.GetComponent<Box>();
            box.Type = type;
            return box;
        }

        public static T Wall<T>(WallType type, float x, float y) where T : Wall
        {
            // The object and its component both take the type's name, and the borders, White and
            // the poofs are built one level below it.
            GameObject go = Engine.Build(typeof(T).Name + ": " + typeof(T).Name + " BoxCollider2D Rigidbody2D tag=Wall\n"
                + At(1, Borders + "\nWhite: SpriteRenderer\n" + Poofs));
            go.transform.position = new Vector3(x, y);
            T wall = go.GetComponent<T>();
            wall.Type = type;
            return wall;
        }

        public static GameObject Panel(string path)
        {
            // Transform.Find also reaches inactive children, so hidden panels can still be
            // checked, but Canvas itself must be active for GameObject.Find.
            return GameObject.Find("Canvas").transform.Find(path).gameObject;
        }

        public static Rigidbody2D Body(Component box)
        {
            // The physics parts live on the child "Body", not on the box object itself.
            return box.transform.Find("Body").GetComponent<Rigidbody2D>();
        }

        public static Collider2D Collider(Component box)
        {
            return box.transform.Find("Body").GetComponent<Collider2D>();
        }

        public static T Get<T>(object target, string field)
        {
            // Reads public and non-public instance fields; a misspelt name makes GetField return
            // null and the call throw.
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Finds only non-public instance methods, and passes args to them as given.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }
}
