/*
 * Plays whole rounds through a Scene with the same Frame, Hold and Body calls the console player
 * uses. The tests check what the scripts leave behind: the active screen, sprites, clips, texts,
 * heart scales and the polls of the current area. Expected values come from the data file itself,
 * by finding the shown question through its demand and adding up its effects. InGame brings each
 * game test past the opening, calibration and narration screens.
 */
using System;
using System.Linq;
using Dalvanix.Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Dalvanix.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Space leaves the opening for calibration, and each right-hand hold moves one screen on,
        /// as KeysMoveThroughTheScreens checks step by step.
        /// </summary>
        private static Scene InGame()
        {
            Scene scene = new Scene();
            scene.Frame(down: KeyCode.Space);
            scene.Hold(KeyCode.RightArrow);
            scene.Hold(KeyCode.RightArrow);
            Assert.Same(scene.gameStateManager.game, scene.ActiveScreen());
            return scene;
        }

        /// <summary>
        /// The question on screen, looked up by its demand in the data file.
        /// </summary>
        private static Question Shown(Scene scene)
        {
            Data data = JsonUtility.FromJson<Data>(scene.gameplay.dataText.text);
            // Single throws unless exactly one question carries the shown demand, so the demands
            // in the data file must be unique.
            Question question = data.questions.Single(q => q.demand == scene.ui.demand.text);
            Assert.Same(scene.ui.spriteAssets[(int)question.tribe], scene.ui.personImage.sprite);
            return question;
        }

        private static Demographic[] Groups(Scene scene)
        {
            return scene.gameplay.currentArea.sectors.SelectMany(sector => sector.demographic).ToArray();
        }

        /// <summary>
        /// Polls are summed per tribe across every sector, indexed by the tribe's number, with
        /// Tribe.TribeCount sizing the array.
        /// </summary>
        private static int[] TribePolls(Scene scene)
        {
            int[] polls = new int[(int)Tribe.TribeCount];
            foreach (Demographic group in Groups(scene))
            {
                polls[(int)group.tribe] += group.poll;
            }
            return polls;
        }

        private static void AssertFreshRound(Scene scene)
        {
            // A fresh round has sector scores adding up to questionCount, every group polling half
            // its population by integer division (a population of 55 gives 27), the first question
            // on screen and all three hearts at scale 1.
            Assert.Equal(Gameplay.questionCount, scene.gameplay.currentArea.sectors.Sum(sector => sector.score));
            Assert.All(Groups(scene), group => Assert.Equal(group.population / 2, group.poll));
            Assert.Equal(0, scene.gameplay.questionIndex);
            Shown(scene);
            Assert.All(new[] { scene.ui.RedHeart, scene.ui.BlueHeart, scene.ui.GreenHeart },
                heart => Assert.Equal(new Vector3(1.0f, 1.0f, 1.0f), heart.transform.localScale));
        }

        private static void AssertHeart(float expected, GameObject heart)
        {
            // The x and y scales are compared to three decimals because the hearts change in
            // repeated 0.1 steps, which float additions do not land on exactly.
            Assert.Equal(expected, heart.transform.localScale.x, 3);
            Assert.Equal(expected, heart.transform.localScale.y, 3);
        }

        [Fact]
        public void StartShowsOpeningWithAFreshRound()
        {
            Scene scene = new Scene();

            Assert.Same(scene.gameStateManager.opening, scene.ActiveScreen());
            Assert.Same(scene.gameAudio.intro, scene.gameAudio.musicSource.clip);
            // These three populations add up to 810, the overall population that
            // TenthAnswerShowsEachTribesOwnSupport divides by.
            Assert.Equal(new[] { "275", "265", "270" }, scene.ui.populationTexts.Select(text => text.text));
            AssertFreshRound(scene);
        }

        [Fact]
        public void KeysMoveThroughTheScreens()
        {
            Scene scene = new Scene();
            // A left-hand hold also leaves the opening, while on the calibration screen only the
            // right hand moves on.
            scene.Hold(KeyCode.LeftArrow);
            Assert.Same(scene.gameStateManager.calibration, scene.ActiveScreen());

            scene = new Scene();
            scene.Frame(down: KeyCode.Space);
            Assert.Same(scene.gameStateManager.calibration, scene.ActiveScreen());
            Assert.True(scene.ui.videoHolder.activeSelf);

            scene.Hold(KeyCode.LeftArrow);
            Assert.Same(scene.gameStateManager.calibration, scene.ActiveScreen());

            scene.Frame(down: KeyCode.RightArrow);
            Assert.Same(scene.ui.karHandRight, scene.ui.myKar.sprite);
            scene.Frame(up: KeyCode.RightArrow);
            Assert.Same(scene.ui.karHandNormal, scene.ui.myKar.sprite);

            scene.Hold(KeyCode.RightArrow);
            Assert.Same(scene.gameStateManager.naration, scene.ActiveScreen());
            Assert.False(scene.ui.videoHolder.activeSelf);

            scene.Hold(KeyCode.RightArrow);
            Assert.Same(scene.gameStateManager.game, scene.ActiveScreen());
            Assert.Same(scene.gameAudio.bgm, scene.gameAudio.musicSource.clip);

            // On the game screen a left press lights the no side: the no button gets its first
            // sprite, the yes button its second, and only the no hand image is enabled.
            scene.Frame(down: KeyCode.LeftArrow);
            Assert.Same(scene.ui.karHandLeft, scene.ui.myKar.sprite);
            Assert.Same(scene.inputManager.bNo1, scene.inputManager.btnNo.sprite);
            Assert.Same(scene.inputManager.bYes2, scene.inputManager.btnYes.sprite);
            Assert.True(scene.inputManager.HandNo.enabled);
            Assert.False(scene.inputManager.HandYes.enabled);
        }

        [Fact]
        public void AnswersMoveThePollsAndHearts()
        {
            Scene scene = InGame();
            float[] hearts = { 1.0f, 1.0f, 1.0f };

            // Nine answers, so that answers moving two tribes come up too.
            for (int i = 0; i < Gameplay.questionCount - 1; ++i)
            {
                bool yes = i % 2 == 0;
                Question question = Shown(scene);
                Effect[] effects = yes ? question.yesEffects : question.noEffects;
                int[] polls = TribePolls(scene);

                scene.Hold(yes ? KeyCode.RightArrow : KeyCode.LeftArrow);

                // Each effect adds its value to its target tribe's poll, while that tribe's heart
                // moves by a fixed 0.1 in the effect's direction. An effect of +7 on red raises
                // the red poll by 7 and the red heart from 1.0 to 1.1.
                foreach (Effect effect in effects)
                {
                    polls[(int)effect.target] += effect.val;
                    hearts[(int)effect.target] += effect.val > 0 ? 0.1f : -0.1f;
                }
                Assert.Equal(polls, TribePolls(scene));
                AssertHeart(hearts[0], scene.ui.RedHeart);
                AssertHeart(hearts[1], scene.ui.BlueHeart);
                AssertHeart(hearts[2], scene.ui.GreenHeart);
                Assert.NotEqual(question.demand, scene.ui.demand.text);
                Assert.Same(yes ? scene.gameAudio.yesAnswered : scene.gameAudio.noAnswered, scene.gameAudio.sfxSource.clip);
            }
            Assert.Equal(Gameplay.questionCount - 1, scene.gameplay.questionIndex);
        }

        private static void AssertSupport(int polls, int population, Text percentage, Text opponent)
        {
            // Support is the poll share in percent with two decimals, and the opponent gets the
            // rest. For example, 150 of 275 is 54.5454..., shown as 54.55%, against 45.45%.
            float support = (float)polls / population * 100;
            Assert.Equal(support.ToString("F2") + "%", percentage.text);
            Assert.Equal((100 - support).ToString("F2") + "%", opponent.text);
        }

        [Fact]
        public void TenthAnswerShowsEachTribesOwnSupport()
        {
            Scene scene = InGame();
            string[] demands = new string[Gameplay.questionCount];
            for (int i = 0; i < Gameplay.questionCount; ++i)
            {
                demands[i] = scene.ui.demand.text;
                scene.Hold(i % 3 == 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
            }
            // Every demand shown during the round must differ from the others, so no question
            // repeats within a round.
            Assert.Equal(Gameplay.questionCount, demands.Distinct().Count());
            Assert.Same(scene.gameStateManager.result, scene.ActiveScreen());

            int[] polls = TribePolls(scene);
            UI ui = scene.ui;
            AssertSupport(polls[0], 275, ui.redPercentageText, ui.redEnemyPercentageText);
            AssertSupport(polls[1], 265, ui.bluePercentageText, ui.blueEnemyPercentageText);
            AssertSupport(polls[2], 270, ui.greenPercentageText, ui.greenEnemyPercentageText);
            AssertSupport(polls.Sum(), 810, ui.allPercentageText, ui.allEnemyPercentageText);
            // A win needs strictly more than half of the 810. A total of 406 gives 0.5012 and
            // wins, while 405 gives exactly 0.5 and loses.
            bool win = (float)polls.Sum() / 810 > 0.5f;
            Assert.Equal(win ? "Congratulations!" : "You Lose!", ui.resultText.text);
            Assert.Same(win ? scene.gameAudio.win : scene.gameAudio.lose, scene.gameAudio.musicSource.clip);

            string shown = scene.Show();
            // An answer given while the result screen is up must change neither the printed state
            // nor the total poll.
            scene.gameplay.OnQuestionAnswered(true);
            Assert.Equal(shown, scene.Show());
            Assert.Equal(polls.Sum(), Groups(scene).Sum(group => group.poll));
        }

        [Fact]
        public void SingleEffectCanMoveTheLastSector()
        {
            Scene scene = InGame();
            bool moved = false;
            // The loop gives up after 200 answers. The test passes only once a question with a
            // single yes effect has changed some poll in the area's last sector.
            for (int answers = 0; answers < 200 && !moved; ++answers)
            {
                // After a round ends, the first right hold goes from the result screen to
                // calibration, and the next two go through narration back into the game, as in
                // RightHandOnResultStartsANewRound and InGame.
                if (scene.gameStateManager.result.activeSelf)
                {
                    scene.Hold(KeyCode.RightArrow);
                    scene.Hold(KeyCode.RightArrow);
                    scene.Hold(KeyCode.RightArrow);
                }
                Question question = Shown(scene);
                Sector last = scene.gameplay.currentArea.sectors[^1];
                int[] polls = last.demographic.Select(group => group.poll).ToArray();

                scene.Hold(KeyCode.RightArrow);

                moved = question.yesEffects.Length == 1
                    && !polls.SequenceEqual(last.demographic.Select(group => group.poll));
            }
            Assert.True(moved);
        }

        [Fact]
        public void RightHandOnResultStartsANewRound()
        {
            Scene scene = InGame();
            for (int i = 0; i < Gameplay.questionCount; ++i)
            {
                scene.Hold(KeyCode.RightArrow);
            }
            Assert.Same(scene.gameStateManager.result, scene.ActiveScreen());

            // One more right-hand hold on the result screen restarts the game: calibration, intro
            // music and a round reset as at start.
            scene.Hold(KeyCode.RightArrow);

            Assert.Same(scene.gameStateManager.calibration, scene.ActiveScreen());
            Assert.Same(scene.gameAudio.intro, scene.gameAudio.musicSource.clip);
            AssertFreshRound(scene);
        }

        [Fact]
        public void BodyTrackingDrivesTheSameFlow()
        {
            Scene scene = new Scene();
            // KinectInitialized stays false here, and the raised right hand held for 22 frames is
            // expected to leave the opening screen as it is.
            scene.kinectManager.SkeletonIsTracked = true;
            scene.kinectManager.RightHandPosition = new Vector3(0.0f, 0.3f, 0.0f);
            for (int i = 0; i < Scene.HoldFrames; ++i)
            {
                scene.Frame();
            }
            Assert.Same(scene.gameStateManager.opening, scene.ActiveScreen());

            // Tracked in Opening, then the raised right hand held past a second.
            scene.Body(0.3f, -0.5f);
            // The body goes straight from the opening to narration, with no stop on the
            // calibration screen.
            Assert.Same(scene.gameStateManager.naration, scene.ActiveScreen());

            scene.Body(-0.5f, -0.5f);
            Assert.Same(scene.ui.karHandNormal, scene.ui.myKar.sprite);
            Assert.Same(scene.gameStateManager.naration, scene.ActiveScreen());

            // A right hand at 0.0, between the help text's -0.125 and 0.125, is still expected to
            // move on to the game.
            scene.Body(0.0f, -0.5f);
            Assert.Same(scene.gameStateManager.game, scene.ActiveScreen());

            // The left hand at 0.0 answers no: the index reaches 1 and the no sound is the last
            // effect clip.
            scene.Body(-0.5f, 0.0f);
            Assert.Same(scene.ui.karHandLeft, scene.ui.myKar.sprite);
            Assert.Equal(1, scene.gameplay.questionIndex);
            Assert.Same(scene.gameAudio.noAnswered, scene.gameAudio.sfxSource.clip);
        }
    }
}
