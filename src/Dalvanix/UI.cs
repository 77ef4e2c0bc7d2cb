/*
 * Handles the on-screen widgets of a round: population labels, the current question's portrait and
 * demand text, three tribe hearts whose size follows the answers, and the final result screen.
 * Gameplay calls Initialize and InitHeart when a round starts, InitQuestion for each question,
 * SetHeartScale after each answer and FinishGame after the last one. Arrays here are indexed by
 * the Tribe value, so they need entries for Red, Blue and Green in that enum order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dalvanix
{
    public class UI : MonoBehaviour
    {
        public GameObject RedHeart;
        public GameObject GreenHeart;
        public GameObject BlueHeart;

        private AudioController audio;

        public Image myKar;
        public Sprite karHandNormal;
        public Sprite karHandRight;
        public Sprite karHandLeft;

        public Image[] maps;
        public Text[] populationTexts;
        public Text[] pollTexts;

        public Image personImage;
        public Text demand;

        public Text redPercentageText;
        public Text greenPercentageText;
        public Text bluePercentageText;
        public Text allPercentageText;
        public Text redEnemyPercentageText;
        public Text greenEnemyPercentageText;
        public Text blueEnemyPercentageText;
        public Text allEnemyPercentageText;

        public Text resultText;

        public Sprite[] spriteAssets;

        public GameObject videoHolder;

        public void Initialize(Gameplay gameplay)
        {
            audio = gameplay.gameAudio;

            // Must run after Gameplay has summed the populations; Init does that before calling
            // here.
            populationTexts[(int)Tribe.Red].text = gameplay.populations[(int)Tribe.Red].ToString();
            populationTexts[(int)Tribe.Blue].text = gameplay.populations[(int)Tribe.Blue].ToString();
            populationTexts[(int)Tribe.Green].text = gameplay.populations[(int)Tribe.Green].ToString();
        }

        public void InitHeart()
        {
            // Returns the hearts to unit size, because SetHeartScale only adds to the current
            // scale.
            RedHeart.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            BlueHeart.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            GreenHeart.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// Changes add up across answers and apply to x and y only, with z fixed at 1. Example: a
        /// heart at 1.1 given +0.2 becomes 1.3; negative values shrink it.
        /// </summary>
        public void SetHeartScale(float red, float blue, float green)
        {
            Vector3 RedScale = RedHeart.transform.localScale;
            Vector3 BlueScale = BlueHeart.transform.localScale;
            Vector3 GreenScale = GreenHeart.transform.localScale;

            RedHeart.transform.localScale = new Vector3(RedScale.x + red, RedScale.y + red, 1.0f);
            BlueHeart.transform.localScale = new Vector3(BlueScale.x + blue, BlueScale.y + blue, 1.0f);
            GreenHeart.transform.localScale = new Vector3(GreenScale.x + green, GreenScale.y + green, 1.0f);
        }

        public void InitQuestion(Question question)
        {
            // The question's tribe selects its portrait from spriteAssets.
            Sprite asset = spriteAssets[(int) question.tribe];

            personImage.sprite = asset;
            demand.text = question.demand;
        }

        /// <summary>
        /// Sums the final polls per tribe and overall, then divides by Gameplay's population totals
        /// to get each tribe's support. The opposing share is 100 minus that.
        /// </summary>
        public void FinishGame(Gameplay gameplay)
        {
            int pollCount = 0;
            int redPollCount = 0, bluePollCount = 0, greenPollCount = 0;

            foreach (Sector sector in gameplay.currentArea.sectors)
            {
                foreach (Demographic demographic in sector.demographic)
                {
                    pollCount += demographic.poll;
                    switch (demographic.tribe)
                    {
                        case Tribe.Red:
                            redPollCount += demographic.poll;
                            break;
                        case Tribe.Blue:
                            bluePollCount += demographic.poll;
                            break;
                        case Tribe.Green:
                            greenPollCount += demographic.poll;
                            break;
                        default:
                            break;
                    }
                }
            }

            int redPopulation = gameplay.populations[(int)Tribe.Red];
            int bluePopulation = gameplay.populations[(int)Tribe.Blue];
            int greenPopulation = gameplay.populations[(int)Tribe.Green];

            int population = redPopulation + bluePopulation + greenPopulation;

            // Example: a Red poll total of 30 over a population of 50 gives 0.6, shown as 60.00%
            // support and 40.00% opposed.
            float redP = (float)redPollCount / redPopulation;
            float blueP = (float)bluePollCount / bluePopulation;
            float greenP = (float)greenPollCount / greenPopulation;

            // Overall support weights tribes by population, because it divides the summed polls by
            // the summed populations instead of averaging the three shares.
            float allP = (float) pollCount / population;

            float redX = redP * 100;
            float blueX = blueP * 100;
            float greenX = greenP * 100;
            float allX = allP * 100f;

            float redEnemy = 100 - redX;
            float blueEnemy = 100 - blueX;
            float greenEnemy = 100 - greenX;
            float allEnemy = 100 - allX;

            redPercentageText.text = redX.ToString("F2") + "%";
            bluePercentageText.text = blueX.ToString("F2") + "%";
            greenPercentageText.text = greenX.ToString("F2") + "%";
            allPercentageText.text = allX.ToString("F2") + "%";

            redEnemyPercentageText.text = redEnemy.ToString("F2") + "%";
            blueEnemyPercentageText.text = blueEnemy.ToString("F2") + "%";
            greenEnemyPercentageText.text = greenEnemy.ToString("F2") + "%";
            allEnemyPercentageText.text = allEnemy.ToString("F2") + "%";

            // Winning needs a share strictly above half; exactly half of the population loses.
            if (allP > 0.5f)
            {
                resultText.text = "Congratulations!";
                audio.PlayWin(true);
            }
            else
            {
                resultText.text = "You Lose!";
                audio.PlayWin(false);
            }
        }
    }
}
