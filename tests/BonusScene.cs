using System.Text;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Builds the BonusLevel scene as the engine's scene holds it: the objects BonusGame.Awake and
    /// Initialize look up, the pads, and three boxes from the Box prefab: the launched box, whose
    /// body is the Tracker, and the PowerBox and AngleBox that drop onto the pads.
    /// </summary>
    static class BonusScene
    {
        const string Objects = @"
Main Camera: Camera tag=MainCamera
View: SpriteRenderer
  Overlay:
MainPanel:
  CheckingPanel: Checking
    Dot1:
    Dot2:
    Dot3:
    Dot4:
  OverlayPanel:
DataPanel:
  DistanceText: Text
  AltitudeText: Text
  SpeedText: Text
  DayText: Text
LevelSelectPanel:
WinPanel:
BoostPanel:
  Boost1:
  Boost2:
  Boost3:
Indicator:
PowerMeter: PowerMeter
  Border3:
  Border4: SpriteRenderer
ButtonPower: Button SpriteRenderer BoxCollider2D
ButtonAngle: Button SpriteRenderer BoxCollider2D
Track:
  Wall: BoxCollider2D";

        public static BonusGame Build()
        {
            StringBuilder text = new StringBuilder(Objects);
            text.Append("\nInfoPanel:\n  Text: Text");
            for (int i = 1; i <= 5; i++)
            {
                text.Append("\n  PlusText" + i + ": RectTransform Text BonusPlusText");
            }
            for (int i = 1; i <= 4; i++)
            {
                text.Append("\nLauncher" + i + ":\n  Spinner: HingeJoint2D");
            }
            text.Append("\nShopPanel:");
            for (int i = 1; i <= 8; i++)
            {
                text.Append("\n  BuyPanel" + i + ": BonusUpgrade\n    Meter:\n      Value: RectTransform Image\n    Cost:\n      Cost: Text\n      Text: Text\n      Button: UnityEngine.UI.Button Image\n    Level: Text");
            }
            text.Append("\nOverviewPanel:\n  ButtonPanel:");
            for (int i = 1; i <= 6; i++)
            {
                text.Append("\n  OverviewItemPanel" + i + ": RectTransform BonusOverviewItem\n    Border2: Image\n      Value:\n        Text: Text");
                text.Append(i < 6 ? "\n    Data: Text\n    Record:" : "");
            }
            // The game comes last, so the panels it hides have woken first.
            text.Append("\nGame: BonusGame");
            Engine.Build(text.ToString());
            // The sixth row is the total, marked in the inspector.
            GameObject.Find("OverviewItemPanel6").GetComponent<BonusOverviewItem>().Total = true;

            BonusGame game = GameObject.Find("Game").GetComponent<BonusGame>();
            game.Tracker = Box("Box", 0.0f, 0.0f).transform.Find("Body").gameObject;
            game.Tracker.layer = LayerMask.NameToLayer("BonusBox");
            game.MinX = -5.0f;
            game.MaxX = 5.0f;
            Box("PowerBox", -3.0f, 3.0f);
            Box("AngleBox", 3.0f, 3.0f);
            return game;
        }

        /// <summary>
        /// A green box from the Box prefab, so taps do not pop it.
        /// </summary>
        static GameObject Box(string name, float x, float y)
        {
            GameObject box = (GameObject)Object.Instantiate(Resources.Load("Box"));
            box.name = name;
            box.transform.position = new Vector3(x, y);
            box.GetComponent<BoxBase>().Type = BoxType.Good;
            return box;
        }
    }
}
