/*
 * Displays one ranking row: finds its four text children on Awake and fills them from a
 * RankingItemData.
 */
using UnityEngine;
using UnityEngine.UI;
using BelriLix;

public class RankingItemView : MonoBehaviour
{
    private Text m_rankText;
    private Text m_playerNameText;
    private Text m_rankNameText;
    private Text m_scoreText;
    private void Awake()
    {
        m_rankText = this.transform.Find("RankText").GetComponent<Text>();
        m_playerNameText = this.transform.Find("NameText").GetComponent<Text>();
        m_rankNameText = this.transform.Find("RankNameText").GetComponent<Text>();
        m_scoreText = this.transform.Find("ScroeText").GetComponent<Text>();
    }

    public void UpdateInfo(RankingItemData data)
    {
        // The rank text is optional; the other three children must exist.
        if (m_rankText != null)
        {
            m_rankText.text = data.rank.ToString();
        }
        m_playerNameText.text = data.name;
        // The tier name comes from GameData's rank config for this score.
        m_rankNameText.text = Singleton<CellWar.GameData>.Instance.GetRankConfigByScore(data.score).Name;
        m_scoreText.text = data.score.ToString();
    }

}
