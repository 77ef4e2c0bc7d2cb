/*
 * Runs one round of the game. It parses the JSON level data from a TextAsset, splits a budget of
 * ten points across the first area's sectors, starts each demographic's poll at half its
 * population, and draws ten distinct questions in random order. Each yes or no answer shifts the
 * polls of randomly chosen demographics by that answer's effects and resizes the tribe hearts.
 * After the tenth answer it switches to the Result state and has UI tally the outcome. Init is
 * also the restart path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvanix
{

    public enum Tribe
    {
        Red,
        Blue,
        Green,
        TribeCount
    }

    [System.Serializable]
    public class Data
    {
        public Question[] questions;
        public Area[] area;
    }

    [System.Serializable]
    public class Question
    {
        public Tribe tribe;
        public string demand;
        public Effect[] yesEffects;
        public Effect[] noEffects;
    }

    [System.Serializable]
    public class Effect
    {
        public Tribe target;
        public int val;
    }

    [System.Serializable]
    public class Area
    {
        public Sector[] sectors;
    }

    [System.Serializable]
    public class Sector
    {
        public int score;
        public Demographic[] demographic;
    }

    [System.Serializable]
    public class Demographic
    {
        public Tribe tribe;
        public int population;
        public int poll;
    }

    public class Gameplay : MonoBehaviour
    {
        /// <summary>
        /// This sets both the number of questions in a round and the total of the sector scores, so
        /// data.questions must hold at least this many entries.
        /// </summary>
        public const int questionCount = 10;

        public TextAsset dataText;
        public GameStateManager gameStateManager;
        public InputManager inputManager;
        public UI ui;
        public AudioController gameAudio;

        /// <summary>
        /// Total population per tribe, indexed by the Tribe value and summed over all sectors. UI
        /// uses it for the population labels and as the denominator of the final percentages.
        /// </summary>
        [HideInInspector] public int[] populations;

        private Data           data;
        private Question[]     questions = new Question[questionCount];
        private List<Demographic> candidateDemographic = new List<Demographic>();

        [HideInInspector] public Area currentArea;
        [HideInInspector] public int  questionIndex;

        private bool initialized;

        private void Start()
        {
            initialized = false;
            Init();
        }

        public void Init() {
            populations = new int[(int)Tribe.TribeCount];

            questionIndex = 0;

            // Parsing the JSON again on every Init also resets every poll and score, because the
            // round changes the objects held in data.
            data = JsonUtility.FromJson<Data>(dataText.text);

            currentArea = data.area[0];

            // 1지역 셋팅
            {
                int remain       = questionCount;
                int previousScore = 2;

                for (int i = 0; i < currentArea.sectors.Length; ++i)
                {
                    int score;

                    // The last sector takes whatever is left, so the scores add up to
                    // questionCount. Example with two sectors: the first draws from
                    // Random.Range(2, 5), say 3, which leaves 7 for the second.
                    if (i == currentArea.sectors.Length - 1)
                    {
                        score = remain;
                    }
                    else
                    {
                        // The integer overload of Random.Range excludes the upper bound. Starting
                        // each draw at previousScore keeps it from going below the sector before
                        // it.
                        score = Random.Range(previousScore, (int)(remain / 2.0f));
                    }

                    previousScore = score;

                    remain -= score;

                    Sector sector = currentArea.sectors[i];

                    sector.score = score;

                    foreach (Demographic demographic in sector.demographic)
                    {
                        // Every demographic starts at half its population, truncated: a population
                        // of 7 gives a poll of 3.
                        demographic.poll = (int) (demographic.population * 0.5f);

                        populations[(int)demographic.tribe] += demographic.population;
                    }
                }
            }

            // 질문 셋팅
            {
                List<Question> tempQuestions = new List<Question>(data.questions);

                for (int i = 0; i < questionCount; ++i)
                {
                    // Drawing from a copy and removing each pick gives ten distinct questions in
                    // random order and leaves data.questions untouched.
                    int idx = Random.Range(0, tempQuestions.Count);

                    questions[i] = tempQuestions[idx];
                    tempQuestions.RemoveAt(idx);
                }
            }

            ui.Initialize(this);
            inputManager.Initialize(this);
            // On a restart from the Result screen, the state manager is not reset here;
            // InputManager moves it on after Init returns.
            if (!initialized)
            {
                gameStateManager.Initialize(this);
            }
            ui.InitHeart();

            Question question = questions[questionIndex];

            ui.InitQuestion(question);

            initialized = true;
        }

        public void OnQuestionAnswered(bool yes)
        {
            // Ignores answers that arrive after the tenth question.
            if (questionIndex >= questionCount)
            {
                return;
            }

            Question question = questions[questionIndex];
            Effect[] effects  = question.yesEffects;

            if (!yes)
                effects = question.noEffects;

            int sectorCount = currentArea.sectors.Length;

            candidateDemographic.Clear();

            int effectLength = effects.Length;

            // Each effect adds every demographic of its target tribe from every sector. Two
            // effects on the same tribe therefore put each matching demographic in the pool twice.
            for (int i = 0; i < effectLength; ++i)
            {
                Effect effect = effects[i];

                for (int j = 0; j < sectorCount; ++j)
                {
                    Sector sector = currentArea.sectors[j];

                    foreach (Demographic demographic in sector.demographic)
                    {
                        if (demographic.tribe == effect.target)
                        {
                            candidateDemographic.Add(demographic);
                        }
                    }
                }
            }

            //후보군을 다 찾았다.

            int redCount = 0, blueCount = 0, greenCount = 0;

            // Each effect changes one randomly picked candidate of its target tribe, which is then
            // removed. The loop stops early once the pool is empty.
            for (int i = 0; i < effectLength; ++i)
            {
                if (candidateDemographic.Count == 0)
                    break;

                Effect effect = effects[i];

                List<Demographic> targetDemographic = candidateDemographic.FindAll(demographic => demographic.tribe == effect.target);
                // IndexOf finds the first entry holding that reference, so only one copy is
                // removed. A duplicate added by another effect can still be picked later.
                int idx = candidateDemographic.IndexOf(targetDemographic[Random.Range(0, targetDemographic.Count)]);

                // The per-tribe counters record only the sign of each change, one step per effect,
                // and a val of zero counts as a decrease. Example: two positive Red effects and
                // one negative Blue effect give redCount 2 and blueCount -1.
                switch (effect.target)
                {
                    case Tribe.Red:
                        if (effect.val > 0)
                        {
                            redCount++;
                        }
                        else
                        {
                            redCount--;
                        }

                        break;
                    case Tribe.Green:
                        if (effect.val > 0)
                        {
                            greenCount++;
                        }
                        else
                        {
                            greenCount--;
                        }
                        break;
                    case Tribe.Blue:
                        if (effect.val > 0)
                        {
                            blueCount++;
                        }
                        else
                        {
                            blueCount--;
                        }
                        break;
                    default:
                        break;
                }

                candidateDemographic[idx].poll += effect.val;
                candidateDemographic.RemoveAt(idx);
            }

            ++questionIndex;

            if (questionIndex < questionCount)
            {
                question = questions[questionIndex];
                ui.InitQuestion(question);
                // Each counter step becomes a scale change of 0.1, added to the heart's current
                // scale. The tenth answer skips this and goes straight to the result.
                ui.SetHeartScale(redCount * 0.1f, blueCount * 0.1f, greenCount * 0.1f);
            }
            else
            {
                gameStateManager.ChangeState(GameState.Result);
                ui.FinishGame(this);
            }
        }
    }
}
