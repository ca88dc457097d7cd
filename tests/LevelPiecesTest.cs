/*
 * Tests that drive each level piece inside a level scene built by the scene helpers, stepping the
 * game with Engine.Frame and Engine.Frames and then checking positions, velocities, forces,
 * colours and counts. Input is faked through Input.mousePosition and Input.MouseHeld, or through
 * Tap, and contacts are faked by sending OnTriggerEnter2D, OnTriggerExit2D and OnCollisionEnter2D
 * with SendMessage. Objects come from scene text in which indentation nests children, At shifts a
 * block down by levels, and the names after the colon are the components to add. The frame counts
 * are tuned to the timings under test, so changing a delay in a piece means changing the waits
 * here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.LevelScene;

namespace Tests
{
    /// <summary>
    /// The level pieces, each in a level scene that holds it, through its own rule.
    /// </summary>
    public class LevelPiecesTest : SceneTest
    {
        /// <summary>
        /// Two bars with the same child names, Bar and BarBackground, so lookups must go by path,
        /// as "BarTop/Bar" or "BarBottom/Bar".
        /// </summary>
        const string Bars = "BarTop:\n  Bar: SpriteRenderer\n  BarBackground: SpriteRenderer\nBarBottom:\n  Bar: SpriteRenderer\n  BarBackground: SpriteRenderer";

        /// <summary>
        /// Nests Bars one level under the dispenser root; the machine tests reuse this text as a
        /// child, where it is found by the name TouchDispenser.
        /// </summary>
        static readonly string TouchDispenserText = "TouchDispenser: TouchDispenser Animator Rigidbody2D BoxCollider2D\n" + At(1, Bars);

        /// <summary>
        /// Two alternate shapes under one body: Shape1 with a box collider and Shape2 with a circle
        /// collider and spokes, each with its own borders and face.
        /// </summary>
        static readonly string ShifterText = "Shifter: ShapeShifterBase Rigidbody2D OutOfBoundsShapeShifter\n"
            + At(1, "Shape1: Animator\n  Body: BoxCollider2D\n" + At(2, Borders) + At(1, FaceText))
            + At(1, "Shape2: Animator\n  Body: CircleCollider2D\n" + At(2, Borders + "\nSpokes: SpriteRenderer") + At(1, FaceText));

        /// <summary>
        /// Builds a shifter at (6, 0) and wires its fields by hand, because the scene text can add
        /// components but cannot set references or values on them.
        /// </summary>
        static ShapeShifterBase Shifter(BoxType type, float width, float height)
        {
            ShapeShifterBase shifter = Build(ShifterText, 6, 0).GetComponent<ShapeShifterBase>();
            shifter.Shape1 = shifter.transform.Find("Shape1").gameObject;
            shifter.Shape2 = shifter.transform.Find("Shape2").gameObject;
            shifter.Type = type;
            shifter.Width = width;
            shifter.Height = height;
            return shifter;
        }

        [Fact]
        public void BadWallsAndMovingPlatformsGoByTapAndCountWhileGoodWallsStay()
        {
            // Level returns the Game, whose Walls, TouchCount and Boxes are read after each step.
            Game game = Level(1);
            Wall bad = Wall<Wall>(WallType.Bad, -3, 0);
            Wall good = Wall<Wall>(WallType.Good, 0, 0);
            MovingPlatform platform = Wall<MovingPlatform>(WallType.Neutral, 3, 0);
            Box red = Box(BoxType.Bad, 0, 5);
            // One frame is needed before the walls show up in game.Walls, which should then hold
            // all three.
            Engine.Frame();
            Assert.Equal(3, game.Walls.Count);
            Rigidbody2D platformBody = platform.GetComponent<Rigidbody2D>();
            Assert.Equal(new Vector2(2, 0), platformBody.velocity);
            // A box hitting the platform should leave its velocity of 2 to the right unchanged;
            // only the wall contact sent next reverses it to -2.
            platform.SendMessage("OnCollisionEnter2D", new Collision2D(Collider(red)));
            Engine.Frame();
            Assert.Equal(new Vector2(2, 0), platformBody.velocity);
            platform.SendMessage("OnCollisionEnter2D", new Collision2D(good.GetComponent<Collider2D>()));
            Engine.Frame();
            Assert.Equal(new Vector2(-2, 0), platformBody.velocity);

            // Tapping the good wall counts no touch, while tapping the platform counts one and
            // destroys it at once; Unity's overloaded == makes a destroyed object compare equal to
            // null.
            Tap(0, 0);
            Assert.Equal(0, game.TouchCount);
            Tap(3, 0);
            Assert.Equal(1, game.TouchCount);
            Assert.True(platform == null);
            Assert.Equal(2, game.Walls.Count);
            // The tapped bad wall counts a touch right away, but it leaves game.Walls only after
            // 22 frames and is destroyed after another 22, leaving the good wall.
            Tap(-3, 0);
            Assert.Equal(2, game.TouchCount);
            Engine.Frames(22);
            Assert.Equal(good.gameObject, Assert.Single(game.Walls));
            Engine.Frames(22);
            Assert.True(bad == null && good != null);
        }

        [Fact]
        public void APadSinksByTheMassOfTheFirstBodyOnItAndTurnsGreenAtFourTenths()
        {
            // The pad starts one unit below the heavy box, whose width of 2 is larger than the
            // light box's 1.5.
            Level(1);
            GameObject pad = Build("Pad: Button SpriteRenderer BoxCollider2D tag=Button", 0, -1);
            Box heavy = Box(BoxType.Good, 0, 0);
            heavy.Width = 2;
            Box light = Box(BoxType.Good, 3, 0);
            light.Width = 1.5f;
            Engine.Frame();
            SpriteRenderer sprite = pad.GetComponent<SpriteRenderer>();
            Assert.Equal(ApplicationData.Red, sprite.color);

            // Both boxes enter, but after 5 frames only the first has moved: pad and heavy box
            // have sunk 0.2 and the light box stays at 0.
            pad.SendMessage("OnTriggerEnter2D", Collider(heavy));
            pad.SendMessage("OnTriggerEnter2D", Collider(light));
            Engine.Frames(5);
            Assert.Equal(-1.2f, pad.transform.position.y, 4);
            Assert.Equal(-0.2f, Body(heavy).position.y, 4);
            Assert.Equal(0.0f, Body(light).position.y);
            // When the heavy box leaves, the pad stays at -1.2 instead of rising back within the
            // same 5 frames.
            pad.SendMessage("OnTriggerExit2D", Collider(heavy));
            Engine.Frames(5);
            Assert.Equal(-1.2f, pad.transform.position.y, 4);

            // With the light box on it again, the pad is still red after 5 frames and green after
            // 15, at -1.4, which is 0.4 below its start.
            pad.SendMessage("OnTriggerEnter2D", Collider(light));
            Engine.Frames(5);
            Assert.Equal(ApplicationData.Red, sprite.color);
            Engine.Frames(10);
            Assert.Equal(-1.4f, pad.transform.position.y, 4);
            Assert.Equal(-0.2f, Body(light).position.y, 4);
            Assert.Equal(ApplicationData.Green, sprite.color);
        }

        [Fact]
        public void ADispenserFiresPooledBoxesOfItsTypeAtItsRateWhilePoweredAndTheLevelWaitsForIt()
        {
            Game game = Level(1);
            Dispenser dispenser = Build("Dispenser: Dispenser Animator tag=Dispenser\n" + At(1, "Bar: SpriteRenderer\nBarBackground: SpriteRenderer\n"
                + "ConveyorSmall:\n  Segment: Animator\n  EndSegmentRight: Animator\n  EndSegmentLeft: Animator\n"
                + "Chimney1:\n  Particles1: ParticleSystem\n  Particles2: ParticleSystem\nChimney2:\n  Particles1: ParticleSystem\n  Particles2: ParticleSystem\n"
                + "Sign: Animator\n  Text: TextMesh MeshRenderer"), 4, 2).GetComponent<Dispenser>();
            // Thirty boxes at a rate of 0.02 and a speed of 4; the bar check further down derives
            // its value from these two numbers.
            dispenser.Type = DispenserType.Neutral;
            dispenser.Count = 30;
            dispenser.Speed = 4;
            dispenser.StartDelay = 0.1f;
            dispenser.RATE = 0.02f;
            dispenser.ProjectileVelocity = new Vector3(-3, 1);
            // Nothing in the delay and the first half second, then one a frame while the pool has two free.
            Engine.Frames(28);
            // 28 frames cover the start delay with nothing fired yet.
            Assert.Empty(game.Boxes);

            Engine.Frames(40);
            // Distinct keeps a pooled box that appears twice in game.Boxes from being counted
            // twice; 24 fired leaves 30 - 24 = 6 on the count and on the sign.
            Assert.Equal(24, game.Boxes.Distinct().Count());
            Box box = game.Boxes[0].GetComponent<Box>();
            Assert.Equal(BoxType.Neutral, box.Type);
            Assert.Equal(new Vector3(4, 2), box.transform.position);
            Assert.Equal(new Vector2(-3, 1), Body(box).velocity);
            Assert.Equal(6, dispenser.Count);
            Assert.Equal("6", dispenser.transform.Find("Sign/Text").GetComponent<TextMesh>().text);
            // Expected bar width is 0.81 less 63 steps of RATE / Speed: 0.81 - 63 × 0.005 = 0.495,
            // checked to two places.
            Assert.Equal(0.81f - 63 * 0.02f / 4, dispenser.transform.Find("Bar").localScale.x, 2);
            // With every box stopped, the checking panel stays hidden, because GameObject.Find
            // only finds active objects and the level does not wait while the dispenser is still
            // powered.
            game.Boxes.ForEach(b => Body(b.transform).velocity = Vector2.zero);
            Engine.Frames(2);
            Assert.Null(GameObject.Find("CheckingPanel"));

            Engine.Frames(70);
            // Seventy more frames add only one new distinct box.
            Assert.Equal(25, game.Boxes.Distinct().Count());

            Engine.Frames(50);
            // Once it has powered off, its animator runs below full speed and, with the boxes
            // stopped again, the checking panel becomes active.
            Assert.False(dispenser.PoweredOn);
            Assert.True(dispenser.GetComponent<Animator>().speed < 1);
            game.Boxes.ForEach(b => Body(b.transform).velocity = Vector2.zero);
            Engine.Frames(2);
            Assert.NotNull(GameObject.Find("CheckingPanel"));
        }

        [Fact]
        public void ATouchDispenserChargesWhileHeldAndFiresByTheChargeOnReleaseOverIt()
        {
            Game game = Level(1);
            TouchDispenser dispenser = Build(TouchDispenserText, -4, 0).GetComponent<TouchDispenser>();
            // Half a bar of charge; the animator speed and the launch velocity below both follow
            // from this 0.5.
            dispenser.transform.Find("BarTop/Bar").localScale = new Vector3(0.5f, 1, 1);
            dispenser.Type = DispenserType.Good;
            dispenser.ProjectileVelocity = new Vector3(6, 2);
            Engine.Frame();

            // Held over the dispenser itself at (-4, 0), so holding charges it.
            Input.mousePosition = new Vector3(-4, 0);
            Input.MouseHeld = true;
            Engine.Frames(30);
            Animator animator = dispenser.GetComponent<Animator>();
            Assert.True(animator.GetBool("Pressed") && animator.GetBool("Shaking"));
            // Expected speed is (0.5 - 0.15) / 1.5 ≈ 0.2333.
            Assert.Equal((0.5f - 0.15f) / 1.5f, animator.speed, 4);
            Input.MouseHeld = false;
            Engine.Frame();
            // Releasing over the dispenser fires a single Good box at half of (6, 2), matching the
            // half charge, and pushes the dispenser back with a force of (-20, 0).
            Box box = Assert.Single(game.Boxes).GetComponent<Box>();
            Assert.Equal(BoxType.Good, box.Type);
            Assert.Equal(new Vector2(3, 1), Body(box).velocity);
            Assert.Equal(new Vector2(-20, 0), dispenser.GetComponent<Rigidbody2D>().totalForce);

            Input.MouseHeld = true;
            Engine.Frames(10);
            // A separate collider is placed under the release point so the release lands on some
            // other object; nothing fires and the bottom bar returns to zero width.
            Input.mousePosition = Build("Other: BoxCollider2D", 0, 5).transform.position;
            Input.MouseHeld = false;
            Engine.Frames(2);
            Assert.Single(game.Boxes);
            Assert.Equal(0, dispenser.transform.Find("BarBottom/Bar").localScale.x);
        }

        [Fact]
        public void MachinesDriveTheirConveyorsAndTheAIFiresWhenInRangeAndMovesAwayFromItsLimit()
        {
            Game game = Level(1);
            const string Belt = "Conveyor: Conveyor\n  Segment: Animator\n";
            // The player's machine: top and bottom buttons at local y = 2 and -2, a belt and a
            // touch dispenser.
            GameObject machine = Build("Machine: Machine\n" + At(1, "ButtonTop: BoxCollider2D\nButtonBottom: BoxCollider2D\n" + Belt + TouchDispenserText), -8, 0);
            machine.transform.Find("ButtonTop").localPosition = new Vector3(0, 2);
            machine.transform.Find("ButtonBottom").localPosition = new Vector3(0, -2);
            // The AI has a belt and a dispenser but no buttons; its dispenser fires with (-5, 1).
            GameObject ai = Build("AI: MachineAI\n" + At(1, Belt + TouchDispenserText), 8, 0);
            Transform aiDispenser = ai.transform.Find("TouchDispenser");
            aiDispenser.GetComponent<TouchDispenser>().ProjectileVelocity = new Vector3(-5, 1);
            Animator aiBelt = ai.transform.Find("Conveyor/Segment").GetComponent<Animator>();

            // After 12 frames the AI is pressing but has not fired; its box comes out within the
            // next 70 frames at the full (-5, 1).
            Engine.Frames(12);
            Assert.True(aiDispenser.GetComponent<Animator>().GetBool("Pressed"));
            Assert.Empty(game.Boxes);
            Engine.Frames(70);
            Assert.Equal(new Vector2(-5, 1), Body(Assert.Single(game.Boxes).transform).velocity);
            // Held near the top, every decision (random or not) moves it down: never up, never firing.
            bool movedDown = false;
            // A thousand frames give any random choices many tries to move the dispenser up or
            // fire, which the loop must never see.
            for (int i = 0; i < 1000; i++)
            {
                // Reset to y = 2 every frame so the dispenser stays at its upper limit whatever it
                // did the frame before.
                aiDispenser.localPosition = new Vector3(0, 2);
                Engine.Frame();
                Assert.False(aiBelt.GetFloat("Multiplier") > 0 || aiDispenser.GetComponent<Animator>().GetBool("Pressed"));
                // Records whether some frame ran the belt backwards and moved the dispenser below
                // 2, so a machine that simply stands still fails the test.
                movedDown |= aiBelt.GetFloat("Multiplier") < 0 && aiDispenser.localPosition.y < 2;
            }
            Assert.True(movedDown);

            Animator belt = machine.transform.Find("Conveyor/Segment").GetComponent<Animator>();
            // The machine's belt animator runs at normal speed 1, while the Multiplier parameter
            // carries the direction.
            Assert.Equal(1, belt.speed);
            foreach ((float y, float multiplier) in new[] { (2.0f, 1.0f), (-2.0f, -1.0f) })
            {
                // Holding the top button should give a multiplier of 1 and the bottom button -1;
                // each release sets it back to 0 within 2 frames.
                Input.mousePosition = new Vector3(-8, y);
                Input.MouseHeld = true;
                Engine.Frames(2);
                Assert.Equal(multiplier, belt.GetFloat("Multiplier"));
                Input.MouseHeld = false;
                Engine.Frames(2);
                Assert.Equal(0, belt.GetFloat("Multiplier"));
            }
            // Held, the top button raises the player's dispenser up to its limit.
            Input.mousePosition = new Vector3(-8, 2);
            Input.MouseHeld = true;
            Engine.Frames(60);
            // Sixty frames of holding the top button move the dispenser up to 2.2, where it stops.
            Assert.Equal(2.2f, machine.transform.Find("TouchDispenser").localPosition.y);
        }

        [Fact]
        public void AConveyorDrivesDownAndUpFacingBoxesOnItAlongItsBelt()
        {
            Level(1);
            Conveyor conveyor = Build("Conveyor: Conveyor BoxCollider2D tag=Conveyor\n  Segment: Animator").GetComponent<Conveyor>();
            // Speed 2 also becomes the segment animator's speed, as checked below.
            conveyor.Speed = 2;
            Box down = Box(BoxType.Good, 0, 0);
            Box up = Box(BoxType.Good, 2, 0);
            // The down box keeps its default direction; the up box faces up and the side box faces
            // sideways.
            up.Direction = new Vector2(0, 1);
            Box side = Box(BoxType.Good, 4, 0);
            side.Direction = new Vector2(1, 0);
            Engine.Frame();
            // A wall on the belt is a root object: the belt leaves it and drives the boxes.
            conveyor.SendMessage("OnTriggerEnter2D", Wall<Wall>(WallType.Good, 0, -1).GetComponent<Collider2D>());
            // Every box enters the belt in the same frame, so all three are driven from the next
            // frame.
            foreach (Box box in new[] { down, up, side })
            {
                conveyor.SendMessage("OnTriggerEnter2D", Collider(box));
            }
            Engine.Frame();
            // Down-facing boxes are driven at +0.62 and up-facing ones at -0.62, while the
            // side-facing box is left still.
            Assert.Equal(new Vector2(0.62f, 0), Body(down).velocity);
            Assert.Equal(new Vector2(-0.62f, 0), Body(up).velocity);
            Assert.Equal(Vector2.zero, Body(side).velocity);
            Assert.Equal(2, conveyor.GetComponentsInChildren<Animator>()[0].speed);

            // Once it has left, the down box keeps its last velocity of 0.62 rather than following
            // the new belt velocity.
            conveyor.SendMessage("OnTriggerExit2D", Collider(down));
            conveyor.Velocity = -1;
            Engine.Frame();
            Assert.Equal(new Vector2(0.62f, 0), Body(down).velocity);
            // The up box moves 40% of the way from -0.62 to 1 in one frame: -0.62 + 1.62 × 0.4 =
            // 0.028.
            Assert.Equal(-0.62f + 1.62f * 0.4f, Body(up).velocity.x, 4);
            // A negative Velocity flips the belt's x scale to -1.
            Assert.Equal(-1, conveyor.transform.localScale.x);
        }

        [Fact]
        public void ABouncyPlatformBouncesAFallingBodyOrAHitAndIsUsedUp()
        {
            Level(1);
            // Two copies of the same prefab: one is used through its trigger and the other through
            // a collision.
            GameObject trigger = (GameObject)Object.Instantiate(Resources.Load("BouncyPlatform"));
            GameObject solid = (GameObject)Object.Instantiate(Resources.Load("BouncyPlatform"));
            Rigidbody2D falling = Build("Falling: Rigidbody2D BoxCollider2D").GetComponent<Rigidbody2D>();
            falling.velocity = new Vector2(1, -5);
            Rigidbody2D rising = Build("Rising: Rigidbody2D BoxCollider2D").GetComponent<Rigidbody2D>();
            rising.velocity = new Vector2(0, 3);
            Engine.Frame();

            // A rising body entering the trigger gets no force, and the platform survives.
            trigger.SendMessage("OnTriggerEnter2D", rising.GetComponent<Collider2D>());
            Engine.Frame();
            Assert.True(trigger != null);
            Assert.Equal(Vector2.zero, rising.totalForce);
            // The falling body should lose its vertical velocity but keep x = 1, then receive
            // (100, 5500); the rising body hitting the solid platform gets (100, 4500), and both
            // platforms are then used up.
            trigger.SendMessage("OnTriggerEnter2D", falling.GetComponent<Collider2D>());
            solid.SendMessage("OnCollisionEnter2D", new Collision2D(rising.GetComponent<Collider2D>()));
            Engine.Frame();
            Assert.Equal(new Vector2(1, 0), falling.velocity);
            Assert.Equal(new Vector2(100, 5500), falling.totalForce);
            Assert.Equal(new Vector2(100, 4500), rising.totalForce);
            Assert.True(trigger == null && solid == null);
        }

        [Fact]
        public void ARopeLetsGoOfItsBoxWhenTheWallItHangsFromIsTappedAway()
        {
            Level(1);
            Wall wall = Wall<Wall>(WallType.Bad, 0, 4);
            Rope rope = Build("Rope: Rope\n  RopeNode: Rigidbody2D HingeJoint2D\n  RopeTail: Rigidbody2D HingeJoint2D", 0, 2).GetComponent<Rope>();
            // The rope's first node hangs from the bad wall's body.
            rope.transform.Find("RopeNode").GetComponent<HingeJoint2D>().connectedBody = wall.GetComponent<Rigidbody2D>();
            Box box = Box(BoxType.Good, 0, 0);
            rope.ConnectedBody = box.transform.Find("Body");
            // Two hinges on the box's body: one to the rope's tail and one to an unrelated body,
            // to check that only the tail hinge is let go.
            HingeJoint2D toTail = rope.ConnectedBody.gameObject.AddComponent<HingeJoint2D>();
            toTail.connectedBody = rope.transform.Find("RopeTail").GetComponent<Rigidbody2D>();
            HingeJoint2D toOther = rope.ConnectedBody.gameObject.AddComponent<HingeJoint2D>();
            toOther.connectedBody = Build("Other: Rigidbody2D").GetComponent<Rigidbody2D>();
            Engine.Frame();
            // Called twice with 0.5, the tail's y scale is 2 rather than 4, so the size is set
            // each time and not compounded.
            rope.SetNodeSize(0.5f);
            rope.SetNodeSize(0.5f);
            Assert.Equal(2, rope.transform.Find("RopeTail").localScale.y);

            Engine.Frame();
            Assert.True(toTail.enabled);
            // Tapping the bad wall away disables the hinge to the tail and leaves the other hinge
            // enabled, and every rope body's mass becomes 0.12.
            Tap(0, 4);
            Engine.Frame();
            Assert.False(toTail.enabled);
            Assert.True(toOther.enabled);
            Assert.All(rope.GetComponentsInChildren<Rigidbody2D>(), body => Assert.Equal(0.12f, body.mass));
        }

        [Fact]
        public void BallsShapesAndShapeShiftersSizeAndWeighTheirBodiesByTheirOwnRules()
        {
            Level(1);
            Ball ball = Build("Ball: Ball Animator tag=Box\n  Body: Rigidbody2D CircleCollider2D OutOfBounds layer=Boxes\n"
                + At(2, Borders + "\nSpokes: SpriteRenderer") + At(1, FaceText + "\n" + Poofs), -6, 0).GetComponent<Ball>();
            // Width 2 and height 1 are given, but the ball is expected to report a height of 2.
            ball.Width = 2;
            ball.Height = 1;
            Shape shape = Build("Shape: Shape Animator tag=Box\n  Body: Rigidbody2D BoxCollider2D OutOfBounds layer=Boxes\n"
                + At(2, Borders) + At(1, FaceText + "\n" + Poofs)).GetComponent<Shape>();
            shape.Type = BoxType.Neutral;
            shape.Width = 2;
            shape.BorderSize = 2;
            ShapeShifterBase shifter = Shifter(BoxType.Solid, 2, 0.5f);
            Engine.Frame();

            Assert.Equal(2, ball.Height);
            // Radius 1.025 is half the width of 2 plus 0.025; mass is π × 1.025² ≈ 3.3006.
            Assert.Equal(1.025f, Collider(ball).GetComponent<CircleCollider2D>().radius, 4);
            Assert.Equal(Mathf.PI * 1.025f * 1.025f, Body(ball).mass, 4);
            // One frame takes a velocity of 10 down to 9.9.
            Body(ball).velocity = new Vector2(10, 0);
            Engine.Frame();
            Assert.Equal(9.9f, Body(ball).velocity.x, 4);

            // The collider is 0.006 larger than the shape each way, the background 0.1 smaller,
            // and a Neutral shape is blue.
            Assert.Equal(new Vector2(2.006f, 1.006f), Collider(shape).GetComponent<BoxCollider2D>().size);
            Assert.Equal(Mathf.PI, Body(shape).mass, 4);
            Assert.Equal(new Vector3(1.9f, 0.9f, 1), shape.transform.Find("Body/Background").localScale);
            Assert.Equal(ApplicationData.Blue, shape.transform.Find("Body/Background").GetComponent<SpriteRenderer>().color);

            // The Solid shifter of 2 by 0.5 has mass 1, a box collider of 2.05 by 0.55, a circle
            // radius of 1.025, faces at 0.25 scale and red backgrounds.
            Assert.Equal(1, shifter.GetComponent<Rigidbody2D>().mass);
            Assert.Equal(new Vector2(2.05f, 0.55f), shifter.transform.Find("Shape1/Body").GetComponent<BoxCollider2D>().size);
            Assert.Equal(1.025f, shifter.transform.Find("Shape2/Body").GetComponent<CircleCollider2D>().radius, 4);
            Assert.Equal(new Vector3(0.25f, 0.25f, 1), shifter.transform.Find("Shape1/Face").localScale);
            Assert.All(shifter.GetComponentsInChildren<SpriteRenderer>().Where(s => s.name == "Background"),
                s => Assert.Equal(ApplicationData.Red, s.color));
        }

        [Fact]
        public void OutOfBoundsExpiresASecondAfterLeavingTheLevelAndWallHitsSoundBySpeed()
        {
            Game game = Level(1);
            Box red = Box(BoxType.Bad, 0, 0);
            ShapeShifterBase shifter = Shifter(BoxType.Good, 1, 1);
            Collider2D wall = Wall<Wall>(WallType.Good, 0, 5).GetComponent<Collider2D>();
            // Thirty frames let the objects settle before the hits are sent.
            Engine.Frames(30);
            AudioSource redHit = red.GetComponents<AudioSource>()[0];
            AudioSource shifterHit = shifter.GetComponents<AudioSource>()[0];
            Body(red).velocity = new Vector2(1.2f, 0);
            Collider(red).SendMessage("OnCollisionEnter2D", new Collision2D(wall));
            shifter.GetComponent<Rigidbody2D>().velocity = new Vector2(4, 0);
            shifter.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
            Assert.True(redHit.isPlaying && shifterHit.isPlaying);
            // At speed 1.2 the volume is 1.2 / 8 × 5 = 0.75, and the shifter at speed 4 gets 0.5.
            Assert.Equal(1.2f / 8 * 5, redHit.volume, 4);
            Assert.Equal(0.5f, shifterHit.volume, 4);
            Body(red).velocity = new Vector2(8, 0);
            Collider(red).SendMessage("OnCollisionEnter2D", new Collision2D(wall));
            // A hit at speed 8 also gives 0.75.
            Assert.Equal(0.75f, redHit.volume, 4);
            Body(red).velocity = Vector2.zero;

            Collider2D bounds = Build("Bounds: BoxCollider2D").GetComponent<Collider2D>();
            Collider2D belt = Build("Belt: BoxCollider2D tag=Conveyor").GetComponent<Collider2D>();
            OutOfBounds boxOut = Body(red).GetComponent<OutOfBounds>();
            OutOfBoundsShapeShifter shifterOut = shifter.GetComponent<OutOfBoundsShapeShifter>();
            // Leaving the belt for 60 frames does not start the countdown; leaving the bounds for
            // 40 frames, coming back and leaving again restarts it, so after 45 more frames
            // neither object has expired.
            foreach ((string message, Collider2D other, int frames) in new[] { ("OnTriggerExit2D", belt, 60),
                ("OnTriggerExit2D", bounds, 40), ("OnTriggerEnter2D", bounds, 0), ("OnTriggerExit2D", bounds, 45) })
            {
                Collider(red).SendMessage(message, other);
                shifter.SendMessage(message, other);
                Engine.Frames(frames);
            }
            Assert.False(boxOut.Expired || shifterOut.Expired);
            // Seven frames later, 52 in all since the last exit, both have expired; the red box is
            // destroyed and game.Boxes is empty.
            Engine.Frames(7);
            Assert.True(boxOut.Expired && shifterOut.Expired);
            Assert.Empty(game.Boxes);
            Assert.True(red == null);
        }

        [Fact]
        public void FacesShowTheMoodOfTheirBoxAndLookAtATouchedBox()
        {
            Level(1);
            Box red = Box(BoxType.Bad, -2, 0);
            Box green = Box(BoxType.Good, 2, 0);
            Engine.Frame();
            Face redFace = red.GetComponentsInChildren<Face>()[0];
            Face greenFace = green.GetComponentsInChildren<Face>()[0];
            Animator greenAnimator = green.GetComponent<Animator>();
            // The bad box's face is angry and the good box's face is happy.
            Assert.Equal(EmotionType.Angry, redFace.EmotionType);
            Assert.Equal(EmotionType.Happy, greenFace.EmotionType);

            // Pressing on the green box plays GreenHappy and moves the red box's left pupil 0.15 ×
            // 0.17 = 0.0255 to the right, toward the pressed box.
            Input.mousePosition = new Vector3(2, 0);
            Input.MouseHeld = true;
            Engine.Frame();
            Assert.Equal("GreenHappy", greenAnimator.PlayedState);
            Assert.Equal(new Vector3(0.15f * 0.17f, 0), red.transform.Find("Face/LeftEye/Pupil").localPosition);
            Input.MouseHeld = false;
            Engine.Frames(30);
            Assert.Equal(EmotionType.Happy, greenFace.EmotionType);

            // A downward speed of 3 should make the green box scared, and a speed of 1 only
            // worried.
            foreach ((float speed, string state) in new[] { (3.0f, "GreenScared"), (1.0f, "GreenWorried") })
            {
                Body(green).velocity = new Vector2(0, -speed);
                Engine.Frames(30);
                Assert.Equal(state, greenAnimator.PlayedState);
            }
        }

        [Fact]
        public void TheTutorialHandShowsAgainAfterOneAndAHalfSecondsUntilTheFirstPop()
        {
            Game game = Level(1);
            Hand hand = Build("Hand: Hand Animator\n  Hand1: SpriteRenderer\n  Hand2: SpriteRenderer\n  Particles: SpriteRenderer").GetComponent<Hand>();
            // The hand only shows once it is set as the game's tutorial hand; a single bad box
            // gives one pop to wait for.
            game.TutorialHand = hand;
            Box(BoxType.Bad, 0, 0);
            Engine.Frame();
            SpriteRenderer hand1 = hand.transform.Find("Hand1").GetComponent<SpriteRenderer>();
            GameObject ring = hand.transform.Find("Particles").gameObject;
            // Both the hand and its ring start invisible.
            Assert.Equal(0, hand1.color.a);
            Assert.Equal(0, ring.GetComponent<SpriteRenderer>().color.a);

            // Hidden after 85 frames and shown by 125, at 0.9 alpha with the ring active and the
            // animator at speed 1.
            Engine.Frames(85);
            Assert.False(hand.Show);
            Engine.Frames(40);
            Assert.True(hand.Show && ring.activeSelf);
            Assert.Equal(0.9f, hand1.color.a, 4);
            Assert.Equal(1, hand.GetComponent<Animator>().speed);

            // The tap pops the box; within 40 frames the hand and ring are hidden, and 80 more
            // frames do not bring them back.
            Tap(0, 0);
            Engine.Frames(40);
            Assert.False(hand.Show || ring.activeSelf);
            Assert.Equal(0, hand1.color.a);
            Engine.Frames(80);
            Assert.False(hand.Show);
        }

        [Fact]
        public void CheckingDotsCountUpWhileTheLevelWaitsAndAMovingBoxRestartsTheWait()
        {
            Game game = Level(1);
            Box green = Box(BoxType.Good, 0, 0);
            Engine.Frames(15);
            // Finding the panel proves it active, since GameObject.Find skips inactive objects.
            GameObject panel = GameObject.Find("CheckingPanel");
            Assert.NotNull(panel);
            // A moving box hides the panel at once; stopping it restarts the wait.
            Body(green).velocity = new Vector2(1, 0);
            Engine.Frame();
            Assert.False(panel.activeSelf);
            Body(green).velocity = Vector2.zero;
            Engine.Frame();

            List<int> dots = new List<int>();
            Engine.Frames(3);
            for (int i = 0; i < 7; i++)
            {
                // GetComponentsInChildren without includeInactive counts only the active dots, so
                // each sample is the number of dots shown.
                dots.Add(panel.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Dot")));
                Engine.Frames(11);
            }
            // Sampled every 11 frames, the count climbs to 4, wraps to 0 and starts again.
            Assert.Equal(new[] { 1, 1, 2, 3, 4, 0, 1 }, dots);
            Engine.Frames(15);
            // The level is not won 15 frames after the last sample but is won 10 frames later, and
            // the panel is hidden then.
            Assert.False(game.LevelWin);
            Engine.Frames(10);
            Assert.True(game.LevelWin);
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void SignsShowTheirTextAboveTheirSpritesAndStarAwardsBurstOnEveryLight()
        {
            // Sign and star award need no level scene.
            Sign sign = ((GameObject)Object.Instantiate(Resources.Load("Sign"))).GetComponent<Sign>();
            StarAward award = Build("Star: StarAward Animator\n  Particles: ParticleSystem").GetComponent<StarAward>();
            Engine.Frame();
            sign.SetSign("25");
            Assert.Equal("25", sign.GetComponentsInChildren<TextMesh>()[0].text);
            // The sign's text renders at sorting order 120.
            Assert.Equal(120, sign.GetComponentsInChildren<MeshRenderer>()[0].sortingOrder);
            // Two calls give 20 particles, one burst for each light-up, while the LightUp flag
            // stays set.
            award.LightUp();
            award.LightUp();
            Assert.True(award.GetComponent<Animator>().GetBool("LightUp"));
            Assert.Equal(20, award.GetComponentsInChildren<ParticleSystem>()[0].particleCount);
        }

        [Fact]
        public void TheCameraZoomFitsAndCentresOnItsAreaWhenTheAreaChanges()
        {
            Level(1);
            GameObject area = Build("Area:", 3, 2);
            // An area 16 wide and 9 high, centred at (3, 2).
            area.transform.localScale = new Vector3(16, 9, 1);
            Camera camera = Camera.main;
            camera.transform.position = new Vector3(0, 0, -10);
            camera.gameObject.AddComponent<CameraZoom>().Area = area.transform;
            Engine.Frame();
            // A size of 4.5 is half the area's height of 9; the camera moves to the area's centre
            // but keeps its own z of -10.
            Assert.Equal(4.5f, camera.orthographicSize, 4);
            Assert.Equal(new Vector3(3, 2, -10), camera.transform.position);

            // Changing only the area's scale and position should be picked up on the next frame;
            // the wider area now sets a size of 9 instead of the 4.5 its height would give.
            area.transform.localScale = new Vector3(32, 9, 1);
            area.transform.position = new Vector3(-1, 0);
            Engine.Frame();
            Assert.Equal(9, camera.orthographicSize, 4);
            Assert.Equal(new Vector3(-1, 0, -10), camera.transform.position);
        }

        [Fact]
        public void HsbColorsConvertBothWaysInEverySectorAndLerpTheShortWayRound()
        {
            // One colour in each 60° hue sector, at 30°, 90° and so on up to 330°, plus a grey
            // with alpha 0.3 that has no saturation and hue 0, to check the alpha survives the
            // round trip.
            foreach ((Color color, float hue) in new[] { (new Color(1, 0.5f, 0), 30f), (new Color(0.5f, 1, 0), 90f), (new Color(0, 1, 0.5f), 150f),
                (new Color(0, 0.5f, 1), 210f), (new Color(0.5f, 0, 1), 270f), (new Color(1, 0, 0.5f), 330f), (new Color(0.5f, 0.5f, 0.5f, 0.3f), 0f) })
            {
                HSBColor hsb = HSBColor.FromColor(color);
                Assert.Equal(hue / 360, hsb.h, 4);
                Assert.Equal(color, hsb.ToColor());
            }
            // From 340° to 20° the short way goes through 360°: 340 + 0.75 × 40 = 370, which is
            // 10°.
            Assert.Equal(10f / 360, HSBColor.Lerp(new HSBColor(340f / 360, 1, 1), new HSBColor(20f / 360, 1, 1), 0.75f).h, 4);
            // Starting from black, with brightness 0, the result takes the other colour's hue and
            // saturation, and only the brightness is lerped: 0 to 1 at 0.5 gives 0.5.
            HSBColor fromBlack = HSBColor.Lerp(new HSBColor(0.9f, 1, 0), new HSBColor(0.5f, 0.8f, 1), 0.5f);
            Assert.Equal(new[] { 0.5f, 0.8f, 0.5f }, new[] { fromBlack.h, fromBlack.s, fromBlack.b });
        }
    }
}
