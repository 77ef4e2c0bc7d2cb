/*
 * Turns two arrow keys into raised-hand gestures, right for yes and left for no, and advances the
 * game once a hand has been held for more than a second. Each frame, Update records key presses in
 * the handState flags, shows them on the character sprite (and, during Game, on the yes and no
 * buttons), and times the hold in dtBuff. When the hold passes the threshold, it acts on the
 * current GameState and restarts the timer. The space key jumps straight to Calibration from any
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Dalvanix
{
    /// <summary>
    /// Bit flags allow both hands in one value, but SetHand keeps at most one bit set.
    /// </summary>
    [Flags]
    public enum HandState
    {
        Normal  = 0,
        RightUp = 1 << 0,
        LeftUp  = 1 << 1,
    }

    public class InputManager : MonoBehaviour
    {
        private Gameplay gameplay;
        private GameStateManager gameStateManager;
        private UI ui;
        private AudioController audio;

        public bool leftUp = false;
        public bool rightUp = false;

        public Image btnYes;
        public Image btnNo;
        public Sprite bYes1;
        public Sprite bYes2;
        public Sprite bNo1;
        public Sprite bNo2;
        public Image HandYes;
        public Image HandNo;

        private HandState handState;

        /// <summary>
        /// Seconds a hand has stayed raised. It resets whenever no hand is up and after each
        /// triggered action.
        /// </summary>
        float dtBuff = 0;

        /// <summary>
        /// Gameplay.Init calls this every round, so the timer restarts; handState itself is left
        /// unchanged.
        /// </summary>
        public void Initialize(Gameplay inGameplay)
        {
            gameplay = inGameplay;
            gameStateManager = inGameplay.gameStateManager;
            ui = gameplay.ui;
            audio = gameplay.gameAudio;

            leftUp = false;
            rightUp = false;
            dtBuff = 0;
        }
	
        private void Update()
        {
            if (Input.GetKeyDown("space"))
            {
                gameStateManager.ChangeState(GameState.Calibration);
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SetHand(true);
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                UnsetHand(HandState.RightUp);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SetHand(false);
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                UnsetHand(HandState.LeftUp);
            }

            // Either flag keeps the timer running, so it does not restart when the raised hand
            // switches sides.
            if (IsSet(HandState.RightUp) || IsSet(HandState.LeftUp))
            {
                dtBuff += UnityEngine.Time.deltaTime;
            }
            else
            {
                dtBuff = 0;
            }

            if (IsSet(HandState.RightUp))
            {
                ui.myKar.sprite = ui.karHandRight;
            }
            else if (IsSet(HandState.LeftUp))
            {
                ui.myKar.sprite = ui.karHandLeft;
            }
            else
            {
                ui.myKar.sprite = ui.karHandNormal;
            }

            if (gameStateManager.currentState == GameState.Game)
            {
                if (IsSet(HandState.RightUp))
                {
                    btnYes.sprite = bYes1;
                    HandYes.enabled = true;
                }
                else
                {
                    btnYes.sprite = bYes2;
                    HandYes.enabled = false;
                }
                if (IsSet(HandState.LeftUp))
                {
                    btnNo.sprite = bNo1;
                    HandNo.enabled = true;
                }
                else
                {
                    btnNo.sprite = bNo2;
                    HandNo.enabled = false;
                }
            }

            // With a strict comparison, the action fires on the first frame the total goes past
            // one second, roughly 61 frames at 60 fps.
            if (dtBuff > 1.0f)
            {
                switch (gameStateManager.currentState)
                {
                    // Either hand leaves Opening; Calibration and Naration advance only on the
                    // right hand.
                    case GameState.Opening:
                        gameStateManager.ChangeState(GameState.Calibration);
                        break;
                    case GameState.Calibration:
                        if (IsSet(HandState.RightUp))
                        {
                            gameStateManager.ChangeState(GameState.Naration);
                        }
                        break;
                    case GameState.Naration:
                        if (IsSet(HandState.RightUp))
                        {
                            gameStateManager.ChangeState(GameState.Game);
                        }
                        break;

                    // Clearing the flag after answering means a held key does not answer again;
                    // the next question needs a new key press.
                    case GameState.Game:
                        if (IsSet(HandState.RightUp))
                        {
                            gameplay.OnQuestionAnswered(true);
                            audio.OnQuestionAnswered(true);
                            UnsetHand(HandState.RightUp);
                        }
                        else if (IsSet(HandState.LeftUp))
                        {
                            gameplay.OnQuestionAnswered(false);
                            audio.OnQuestionAnswered(false);
                            UnsetHand(HandState.LeftUp);
                        }

                        break;
                    case GameState.Result:
                        if (IsSet(HandState.RightUp))
                        {
                            // Init rebuilds the round before the state moves on, and the restart
                            // goes to Calibration rather than Opening.
                            gameplay.Init();
                            gameStateManager.ChangeState(GameState.Calibration);
                        }
                        break;

                    default:
                        break;
                }

                dtBuff = 0;
            }
        }

        /// <summary>
        /// Raising one hand lowers the other, so when both keys are down the last arrow pressed
        /// wins.
        /// </summary>
        public void SetHand(bool isRight)
        {
            if (isRight)
            {
                handState |= HandState.RightUp;

                if (IsSet(HandState.LeftUp))
                {
                    UnsetHand(HandState.LeftUp);
                }
            }
            else
            {
                handState |= HandState.LeftUp;

                if (IsSet(HandState.RightUp))
                {
                    UnsetHand(HandState.RightUp);
                }
            }
        }

        public void UnsetHand(HandState newState)
        {
            handState &= ~newState;
        }

        /// <summary>
        /// Returns true only when every bit of checkState is set. HandState.Normal has no bits, so
        /// checking it always returns true.
        /// </summary>
        public bool IsSet(HandState checkState)
        {
            bool result = false;

            if ((handState & checkState) == checkState)
            {
                result = true;
            }

            return result;
        }

    }
}
