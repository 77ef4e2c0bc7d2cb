/*
 * Drives calibration and answer input from Kinect hand tracking once per frame. While the game is
 * in the Opening state it waits for a tracked skeleton and then moves to Calibration. In later
 * states it turns each hand's height into InputManager set or unset calls. It then reads the LhVar
 * and RhVar counters to pick the character sprite and raise sTime or AnswerStat for the current
 * game state.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Dalvanix
{
public class PositionCalibrationLevelController : MonoBehaviour
{

		public int tl;
		public float period = 1.0f; //time count 1 detik
		public int SceneStat = 3;
		public string KinectManagerName = "My Kinect Manager";
		private float nextActionTime = 0.0f;

		public bool sTime = false;
		public bool AnswerStat = false;
		public Gameplay gameplay;
		public GameStateManager gameStateManager;
		public InputManager inputManager;
		public MyKinectManager kinectManager;
		public Image Kar;
		public Image HandNo;
		public Image HandYes;
		public Sprite img1;
		public Sprite img2;
		public Sprite img3;
		public Sprite img4;
		public Image tLdot1_var;
		public Image tLdot2_var;
		public Image tLdot3_var;
		public Image tRdot1_var;
		public Image tRdot2_var;
		public Image tRdot3_var;
		public Image btnYes;
		public Image btnNo;
		public Sprite bYes1;
		public Sprite bYes2;
		public Sprite bNo1;
		public Sprite bNo2;

		public bool UseMouse = false;

		private MyKinectManager KinectManager;
		private float hSliderValue = 0.0f;
		public int LhVar = 0;
		public int RhVar = 0;
		public int ChVar = 0;
		public int tLdot = 0;
		public int tRdot = 0;
		public Text infoText;

		public Image bR1;
		public Image bR2;
		public Image bR3;
		public Image bL1;
		public Image bL2;
		public Image bL3;
		public Image bC1;
		public Image bC2;
		public Image bC3;

		public Sprite myD1;
		public Sprite myD2;

		public Image karSprite;

		public GameObject MyKM;

		void Start ()
		{
				// Starts true; the final else in Update sets it true again whenever neither hand
				// counter is 1 or 2.
				AnswerStat = true;

		}

		void Update ()
		{

				// Everything below, the mouse branch included, waits until the Kinect manager
				// reports it is initialized.
				if (!kinectManager.KinectInitialized) {
						return;		
				}

				if (UseMouse) {
            
                
                        // Maps the pointer from pixels to -1..1: x = 0 gives -1, half the screen
                        // width gives 0, the full width gives 1; positions outside the window are
                        // clamped.
                        float handXPos = Input.mousePosition.x * 2 / Screen.width - 1f;

                        if (handXPos < -1f) 
                        { 
                                handXPos = -1f;
                        }
                        else if (handXPos > 1f) 
                        {
                                handXPos = 1f;
                        }

						// Vertical mapping runs from 3 at the bottom edge (y = 0) down to 1 at the
						// top (y = Screen.height).
						float handYPos = 3f - (Input.mousePosition.y * 2 / Screen.height);
				} else if (gameStateManager.currentState == GameState.Opening) {
					// The state change waits for a tracked skeleton, and this branch is reached
					// only when UseMouse is false.
					if (kinectManager.SkeletonIsTracked) {
						gameStateManager.ChangeState(GameState.Calibration);
									
					}


				} else if (gameStateManager.currentState != GameState.Opening) {

                        //Right Hand
                        if (kinectManager.RightHandPosition.y > 0.125)
                        {
                            // Both the raised band (above 0.125) and the middle band (-0.125 to
                            // 0.125) call SetHand(true), so only a hand below -0.125 releases
                            // RightUp. A height of exactly ±0.125 matches no branch and leaves the
                            // state unchanged.
                            inputManager.SetHand(true);
                        }
                        else if (kinectManager.RightHandPosition.y < 0.125 && kinectManager.RightHandPosition.y > -0.125)
                        {
                            inputManager.SetHand(true);
                        }
                        else if (kinectManager.RightHandPosition.y < -0.125)
                        {
                            inputManager.UnsetHand(HandState.RightUp);
                        }

						//Left Hand
						if (kinectManager.LeftHandPosition.y > 0.125)
						{
								// Mirrors the right-hand bands, passing false and releasing
								// LeftUp.
								inputManager.SetHand(false);
						}
						else if (kinectManager.LeftHandPosition.y < 0.125 && kinectManager.LeftHandPosition.y > -0.125)
						{
								inputManager.SetHand(false);
						}
						else if (kinectManager.LeftHandPosition.y < -0.125)
						{
								inputManager.UnsetHand(HandState.LeftUp);
						}


			// LhVar and RhVar are not assigned in this class. Both at 2 takes this branch even
			// during Game, so sTime is not set there in that case.
			if (LhVar == 2 && RhVar == 2) {

					Kar.sprite = img4;
					
					if (gameStateManager.currentState == GameState.Calibration) {
							sTime = true;
					}

			} else if (LhVar == 2 || LhVar == 1) {
					if (gameStateManager.currentState == GameState.Game) {
							sTime = true;

					}
	
			} else if (RhVar == 2 || RhVar == 1) {
					if (gameStateManager.currentState == GameState.Game) {
							sTime = true;
					}


			} else {
					AnswerStat = true;
			}

				}


		}
}
}
