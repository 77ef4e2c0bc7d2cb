/*
 * Drives a linear screen flow by switching one root object on or off per GameState and changing
 * the music when a state is left or entered. Gameplay calls Initialize once, which takes the UI
 * and audio references from it and enters Opening. After that, InputManager and Gameplay call
 * ChangeState, which runs the old state's exit handler before the new state's entry handler. The
 * sensor object is switched on at every entry.
 */
using UnityEngine;

namespace Dalvanix
{
    public enum GameState
    {
        None,
        Opening,
        Calibration,
        Naration,
        Game,
        Result
    }

    public class GameStateManager : MonoBehaviour
    {
        public GameObject opening;
        public GameObject calibration;
        public GameObject naration;
        public GameObject game;
        public GameObject result;
        public GameObject sensor;

        public GameState currentState;

        private AudioController gameAudio;
        private UI ui;

        /// <summary>
        /// Must run before any ChangeState call, because the handlers use ui and gameAudio.
        /// Starting from None makes the first exit do nothing, so only Opening's entry effects run.
        /// </summary>
        public void Initialize(Gameplay gameplay)
        {
            ui = gameplay.ui;
            gameAudio = gameplay.gameAudio;

            currentState = GameState.None;
            ChangeState(GameState.Opening);

        }

        /// <summary>
        /// Nothing checks that the state really changes. Asking for the current state again runs
        /// its exit and then its entry: Result to Result would start INTRO and then FINAL.
        /// </summary>
        public void ChangeState(GameState newState)
        {
            OnExitState(currentState);
            currentState = newState;
            OnEnterState(currentState);
        }

        private void OnExitState(GameState state)
        {
            switch (state)
            {
                case GameState.None:
                    break;
                case GameState.Opening:
                    opening.SetActive(false);
                    break;
                case GameState.Calibration:
                    calibration.SetActive(false);
                    ui.videoHolder.SetActive(false);
                    break;
                case GameState.Naration:
                    naration.SetActive(false);
                    break;
                case GameState.Game:
                    game.SetActive(false);
                    break;
                case GameState.Result:
                    result.SetActive(false);
                    gameAudio.PlayMusic(GameMusic.INTRO);
                    break;
                default:
                    break;
            }
        }

        private void OnEnterState(GameState state)
        {
            sensor.SetActive(true);

            switch (state)
            {
                case GameState.None:
                    break;
                case GameState.Opening:
                    opening.SetActive(true);
                    gameAudio.PlayMusic(GameMusic.INTRO);
                    break;
                case GameState.Calibration:
                    calibration.SetActive(true);
                    ui.videoHolder.SetActive(true);
                    break;
                case GameState.Naration:
                    naration.SetActive(true);
                    break;
                case GameState.Game:
                    game.SetActive(true);
                    gameAudio.PlayMusic(GameMusic.BGM);
                    break;
                case GameState.Result:
                    result.SetActive(true);
                    gameAudio.PlayMusic(GameMusic.FINAL);
                    break;
                default:
                    break;
            }
        }
    }
}
