/*
 * Assembles the game's components and wires them to one another and to named blank sprites, clips,
 * screens and UI elements, reads the data file into a TextAsset, then sends Start to the gameplay
 * and calibration scripts. After that, time moves only through Frame, which sets the frame's keys
 * and deltaTime and sends Update to the calibration controller and then the input manager. Hold
 * and Body are runs of frames. Show and ActiveScreen read the results back, so a run can be
 * checked by screen, sprite and clip names.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Dalvanix.Play
{
    /// <summary>
    /// The engine's part: builds what the Unity scene holds (screens, hearts, texts, images, blank
    /// placeholder sprites and clips by name, the data file as the TextAsset), calls each Start once
    /// and runs the frames that call Update.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Seconds per frame, so the 22 frames of HoldFrames add up to 1.1 seconds of deltaTime.
        /// </summary>
        public const float FrameTime = 0.05f;

        /// <summary>
        /// A little over a second of frames: how long a key or a reported body is held.
        /// </summary>
        public const int HoldFrames = 22;

        /// <summary>
        /// The components are public so the host and the tests can read them and set the sensor
        /// fields; readonly keeps the constructor's wiring in place.
        /// </summary>
        public readonly Gameplay gameplay = new Gameplay();
        public readonly GameStateManager gameStateManager = new GameStateManager();
        public readonly InputManager inputManager = new InputManager();
        public readonly UI ui = new UI();
        public readonly AudioController gameAudio = new AudioController();
        public readonly PositionCalibrationLevelController calibrationController = new PositionCalibrationLevelController();
        public readonly MyKinectManager kinectManager = new MyKinectManager();

        public Scene()
        {
            // The data file is read from Dalvanix/data.json under the application's base
            // directory; File.ReadAllText throws if it is missing, so no Scene can be built
            // without it.
            gameplay.dataText = new TextAsset { name = "data", text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dalvanix", "data.json")) };
            gameplay.gameStateManager = gameStateManager;
            gameplay.inputManager = inputManager;
            gameplay.ui = ui;
            gameplay.gameAudio = gameAudio;

            // Every screen is created inactive, so which one shows is up to the scripts once they
            // start.
            gameStateManager.opening = Screen("opening");
            gameStateManager.calibration = Screen("calibration");
            gameStateManager.naration = Screen("naration");
            gameStateManager.game = Screen("game");
            gameStateManager.result = Screen("result");
            gameStateManager.sensor = Screen("sensor");

            inputManager.btnYes = new Image();
            inputManager.btnNo = new Image();
            inputManager.bYes1 = Blank<Sprite>("bYes1");
            inputManager.bYes2 = Blank<Sprite>("bYes2");
            inputManager.bNo1 = Blank<Sprite>("bNo1");
            inputManager.bNo2 = Blank<Sprite>("bNo2");
            inputManager.HandYes = new Image();
            inputManager.HandNo = new Image();

            ui.RedHeart = new GameObject("RedHeart");
            ui.GreenHeart = new GameObject("GreenHeart");
            ui.BlueHeart = new GameObject("BlueHeart");
            ui.myKar = new Image();
            ui.karHandNormal = Blank<Sprite>("karHandNormal");
            ui.karHandRight = Blank<Sprite>("karHandRight");
            ui.karHandLeft = Blank<Sprite>("karHandLeft");
            ui.populationTexts = new[] { new Text(), new Text(), new Text() };
            ui.personImage = new Image();
            ui.demand = new Text();
            ui.redPercentageText = new Text();
            ui.greenPercentageText = new Text();
            ui.bluePercentageText = new Text();
            ui.allPercentageText = new Text();
            ui.redEnemyPercentageText = new Text();
            ui.greenEnemyPercentageText = new Text();
            ui.blueEnemyPercentageText = new Text();
            ui.allEnemyPercentageText = new Text();
            ui.resultText = new Text();
            // The tests index this array by a question's tribe, so its order has to follow the
            // Tribe values.
            ui.spriteAssets = new[] { Blank<Sprite>("Red"), Blank<Sprite>("Blue"), Blank<Sprite>("Green") };
            ui.videoHolder = Screen("videoHolder");

            gameAudio.yesAnswered = Blank<AudioClip>("yes");
            gameAudio.noAnswered = Blank<AudioClip>("no");
            gameAudio.win = Blank<AudioClip>("win");
            gameAudio.lose = Blank<AudioClip>("lose");
            gameAudio.intro = Blank<AudioClip>("intro");
            gameAudio.bgm = Blank<AudioClip>("bgm");
            gameAudio.final = Blank<AudioClip>("final");
            gameAudio.musicSource = new AudioSource();
            gameAudio.sfxSource = new AudioSource();

            calibrationController.gameplay = gameplay;
            calibrationController.gameStateManager = gameStateManager;
            calibrationController.inputManager = inputManager;
            calibrationController.kinectManager = kinectManager;
            calibrationController.Kar = ui.myKar;
            calibrationController.img4 = Blank<Sprite>("img4");

            // Start is sent only after every reference above is assigned, gameplay's before the
            // calibration controller's; SendMessage does nothing for a script without that method.
            gameplay.SendMessage("Start");
            calibrationController.SendMessage("Start");
        }

        private static GameObject Screen(string name)
        {
            GameObject screen = new GameObject(name);
            screen.SetActive(false);
            return screen;
        }

        /// <summary>
        /// Builds an empty asset whose only content is its name, which is what Show prints to tell
        /// sprites and clips apart.
        /// </summary>
        private static T Blank<T>(string name) where T : UnityEngine.Object, new()
        {
            return new T { name = name };
        }

        /// <summary>
        /// One frame: the keys pressed and released in it, then each Update.
        /// </summary>
        public void Frame(KeyCode down = KeyCode.None, KeyCode up = KeyCode.None)
        {
            // Clearing first keeps a key from counting as pressed or released in any frame but the
            // one it was given for.
            Input.keysDown.Clear();
            Input.keysUp.Clear();
            Input.keysDown.Add(down);
            Input.keysUp.Add(up);
            UnityEngine.Time.deltaTime = FrameTime;

            // Only these two scripts get Update, the calibration controller first, in every frame.
            calibrationController.SendMessage("Update");
            inputManager.SendMessage("Update");
        }

        /// <summary>
        /// The key pressed and held a little over a second, then released.
        /// </summary>
        public void Hold(KeyCode key)
        {
            // The press lands in the first frame and the release in the 23rd, with 21 keyless
            // frames between, so 22 × 0.05 = 1.1 seconds of deltaTime pass from the press frame to
            // the release frame.
            Frame(down: key);
            for (int i = 1; i < HoldFrames; ++i)
            {
                Frame();
            }
            Frame(up: key);
        }

        /// <summary>
        /// The sensor reports a tracked body with the hands at these heights, for a little over a
        /// second; the body stays as reported.
        /// </summary>
        public void Body(float right, float left)
        {
            // Initialized is set along with tracking; the body-tracking test expects a tracked
            // body without it to leave the opening screen in place.
            kinectManager.KinectInitialized = true;
            kinectManager.SkeletonIsTracked = true;
            kinectManager.RightHandPosition = new Vector3(0.0f, right, 0.0f);
            kinectManager.LeftHandPosition = new Vector3(0.0f, left, 0.0f);
            // This runs 22 frames, or 1.1 seconds. The fields stay set afterwards, so later frames
            // from Hold or space still see this body.
            for (int i = 0; i < HoldFrames; ++i)
            {
                Frame();
            }
        }

        public GameObject ActiveScreen()
        {
            // The sensor screen is not searched. Array.Find returns the first active screen in
            // this order, or null when none is, which Show prints as an empty name.
            return Array.Find(new[] { gameStateManager.opening, gameStateManager.calibration, gameStateManager.naration, gameStateManager.game, gameStateManager.result },
                screen => screen.activeSelf);
        }

        /// <summary>
        /// What the screen shows and the speakers play.
        /// </summary>
        public string Show()
        {
            StringBuilder text = new StringBuilder();
            // The null-conditional operators leave a name empty when no screen is active or no
            // sprite or clip is set, instead of throwing.
            text.AppendLine($"screen: {ActiveScreen()?.name}{(ui.videoHolder.activeSelf ? " (video on)" : "")}");
            text.AppendLine($"music: {gameAudio.musicSource.clip?.name}  sound: {gameAudio.sfxSource.clip?.name}");
            text.AppendLine($"character: {ui.myKar.sprite?.name}  yes: {inputManager.btnYes.sprite?.name}  no: {inputManager.btnNo.sprite?.name}");
            // The number is the index plus one, capped at questionCount: an index of questionCount
            // - 1, and any index past it, both print questionCount.
            text.AppendLine($"question {Math.Min(gameplay.questionIndex + 1, Gameplay.questionCount)}: [{ui.personImage.sprite?.name}] {ui.demand.text}");
            text.AppendLine($"hearts: red {ui.RedHeart.transform.localScale.x:F1}  blue {ui.BlueHeart.transform.localScale.x:F1}  green {ui.GreenHeart.transform.localScale.x:F1}");
            if (gameStateManager.result.activeSelf)
            {
                text.AppendLine($"red {ui.redPercentageText.text} (opponent {ui.redEnemyPercentageText.text})  blue {ui.bluePercentageText.text} (opponent {ui.blueEnemyPercentageText.text})  green {ui.greenPercentageText.text} (opponent {ui.greenEnemyPercentageText.text})");
                text.AppendLine($"all {ui.allPercentageText.text} (opponent {ui.allEnemyPercentageText.text})");
                text.AppendLine(ui.resultText.text);
            }
            return text.ToString();
        }
    }
}
