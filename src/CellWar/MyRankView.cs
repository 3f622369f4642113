/*
 * Shows the player's score, rank and division with a progress bar toward the next division, and
 * opens the ranking screen from its button. UpdateInfo fills every field from GameData. Awake runs
 * it once after looking up the child components, and it is public so callers can refresh the panel
 * after the score changes.
 */
using UnityEngine;
using UnityEngine.UI;
using MonoEngine;
using UnityEngine.EventSystems;
using BelriLix;

namespace CellWar
{
    public class MyRankView : MonoBehaviour
    {
        Text m_scoreText;
        Text m_rankText;
        Text m_rankNameText;

        Image m_rankProcessImage;

        GameObject m_rankingBtn;


        void Awake()
        {
            m_scoreText = transform.Find("ScoreText").GetComponent<Text>();
            m_rankText = transform.Find("myRanking").GetComponent<Text>();
            m_rankNameText = transform.Find("ScoreNameText").GetComponent<Text>();
            m_rankProcessImage = transform.Find("ScoreProcess").GetComponent<Image>();

            m_rankingBtn = transform.Find("RankingBtn").gameObject;

            EventTriggerListener.Get(m_rankingBtn).onClick = (GameObject gObject, PointerEventData eventData) =>
            {
                OpenRankView();
            };

            UpdateInfo();
        }

        public void UpdateInfo()
        {
            m_scoreText.text = Singleton<GameData>.Instance.MyScore.ToString();
            // A rank of -1 is shown as 10000+.
            m_rankText.text = "我的排名:" + (Singleton<GameData>.Instance.MyRank ==-1?"10000+": Singleton<GameData>.Instance.MyRank.ToString());
            ConfigData.DivisionsConfigData config = Singleton<GameData>.Instance.GetRankConfigByScore(Singleton<GameData>.Instance.MyScore);
            m_rankNameText.text = config.Name;

            // Target score: the next division's threshold unless that division is the last
            // configured one, in which case the season settlement condition is used.
            int defultScore = config.TypeId+1< Singleton<GameData>.Instance.RankConfigCount()- 1?Singleton<GameData>.Instance.GetNextDivisionScore(config.TypeId): Singleton<GameData>.Instance.GetSeasonConfig().SettlementCondition; ;
            int score = Singleton<GameData>.Instance.MyScore - config.Score;
            // In the last division the bar is full. Otherwise progress is the points above the
            // division floor divided by the span to the target: floor 100, target 300 and score
            // 200 give 0.5. A score at or below the floor gives 0.
            float process =(config.TypeId) >= (Singleton<GameData>.Instance.RankConfigCount() - 1) ? 1 : (score <= 0 ? 0 : (float)score / (float)(defultScore - config.Score));
            m_rankProcessImage.fillAmount =process ;
        }
        public void SetRankingBtnFalse()
        {
            m_rankingBtn.SetActive(false);
        }

        void OpenRankView()
        {
            Singleton<MusicManager>.Instance.PlayAudio("Audio_UI_Click");
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<RankingEntry>();
        }
    }
}
