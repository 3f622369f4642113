/*
 * Builds and animates a detail panel for a monster or magic card. Init must run first: it finds
 * the panel's texts under rootView's transform, clones the "Value" template into eight attribute
 * rows laid out in two columns, records the resting local position of each content child and of
 * the background, and loads a light prefab under rootView.modelPointRoot. ShowMonsterValue and
 * ShowMagicValue fill the name, quality label, type text, description and attribute rows from
 * rootView's config dictionaries. They then start ShowDetailedInfo on rootView, which slides the
 * background and each content child in from 600 units to the left with staggered starts.
 * HideMonsterValue slides them back out and deactivates the panel when the last content child's
 * tween finishes.
 */
using BelriLix;
using ConfigData;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    /// <summary>
    /// 卡牌详情的细节效果
    /// </summary>
    public class MonsterDetailedInfoView
    {
        public PrewarSelectView rootView;

        /// <summary>
        /// Number of attribute rows created in Init; rows beyond a card's attribute count are
        /// hidden. attributeY is the vertical spacing between rows.
        /// </summary>
        private int maxAttributeCount = 8;
        private float attributeY = 58;


        /// <summary>
        /// 详情信息挤出效果的参数
        /// </summary>
        private float hidePos = 600;
        /// <summary>
        /// 详情信息挤出速度
        /// </summary>
        private float showTime = 0.15f;
        /// <summary>
        /// Pause between starting each content child's slide, cached so a new WaitForSeconds is not
        /// built on every step.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(0.05f);
        private float touchDis = 30;


        Transform tran;
        RectTransform contentTran;

        Text cardName;
        Text quality;

        Transform typeTran;
        Text typeText;

        Transform desTran;
        Text desText;

        Transform arbTran;
        Text arbLevel;
        Transform arbValueTran;
        Transform arbBaseData;
        List<AttributeBaseData> arbDataList;

        /// <summary>
        /// Resting local positions of contentTran's children, in child order; the show and hide
        /// tweens use them as the x to return to.
        /// </summary>
        List<Vector3> detailedInfoPosList;

        bool arrtibuteEnter;


        MonsterConfigData monsterConfig;
        MagicConfigData magicConfig;
        AttributeConfigData attributeConfig;

        Transform maskTran;
        Vector3 maskPos;

        /// <summary>
        /// Preferred width of the name text; it becomes the quality label's x so the label sits
        /// right after the name.
        /// </summary>
        float cardNameLength;

        Touch touch;

        public void Init()
        {
            tran = rootView.transform.Find("MonsterDetailedInfo");
            contentTran = tran.Find("InfoFrame/Content").GetComponent<RectTransform>();

            cardName = contentTran.Find("Name").GetComponent<Text>();
            quality = contentTran.Find("Name/Quality").GetComponent<Text>();

            typeTran = contentTran.Find("Type");
            typeText = typeTran.Find("Text").GetComponent<Text>();

            desTran = contentTran.Find("Describe");
            desText = desTran.Find("Text").GetComponent<Text>();

            arbTran = contentTran.Find("Attribute");
            arbLevel = arbTran.Find("LevelText").GetComponent<Text>();
            arbLevel.text = "属性";
            arbValueTran = contentTran.Find("AttributeValue");

            arbBaseData = tran.Find("Value");
            arbDataList = new List<AttributeBaseData>();
            // Even rows go at x = 48 and odd rows at x = 275, with row pair i/2 at y = −58 ×
            // (i/2); for example, i = 5 lands at (275, −116).
            for (int i = 0; i < maxAttributeCount; i++)
            {
                // SetParent with false keeps the clone's local values, which are then overwritten
                // by the grid position.
                Transform newData = GameObject.Instantiate(arbBaseData);
                newData.SetParent(arbValueTran, false);
                newData.name = "Value";
                newData.localPosition = new Vector3(i % 2 == 0 ? 48 : 275, i / 2 * -attributeY, 0);
                newData.gameObject.SetActive(true);

                AttributeBaseData attributeData = new AttributeBaseData();
                attributeData.tran = newData;
                attributeData.name = attributeData.tran.Find("Text").GetComponent<Text>();
                attributeData.value = attributeData.tran.Find("Value").GetComponent<Text>();
                arbDataList.Add(attributeData);
            }

            // Positions are recorded after the rows are built, so every child of the content,
            // including the AttributeValue holder, gets a resting position.
            detailedInfoPosList = new List<Vector3>();
            for (int i = 0; i < contentTran.childCount; i++)
            {
                detailedInfoPosList.Add(contentTran.GetChild(i).localPosition);
            }

            // Resting local position of the background; it slides in and out by the same 600 units
            // as the content.
            maskTran = tran.Find("BackGround");
            maskPos = maskTran.localPosition;

            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/monsterhighmodulus", "light", rootView.modelPointRoot);
        }

        /// <summary>
        /// 显示卡牌详情
        /// </summary>
        public void ShowMonsterValue(int monsterId)
        {
            tran.gameObject.SetActive(true);

            monsterConfig = rootView.monsterConfig.configDataDic[monsterId];

            cardName.text = monsterConfig.Name;
            cardNameLength = cardName.preferredWidth;
            quality.text = monsterConfig.MajorDec;
            // The quality label starts where the name text ends and takes the rest of the name's
            // rect width: with a 300-wide name rect and a 120-wide name, it sits at x = 120 with
            // width 180.
            quality.rectTransform.anchoredPosition = new Vector2(cardNameLength, quality.rectTransform.anchoredPosition.y);
            quality.rectTransform.sizeDelta = new Vector2(cardName.rectTransform.sizeDelta.x - quality.rectTransform.anchoredPosition.x, quality.rectTransform.sizeDelta.y);
            typeText.text = string.Empty;
            // BattleTypeEnum is treated as bit flags: every enum value that overlaps it adds its
            // display text, separated by commas. An enum value of 0 can never match.
            foreach (MonsterBattleType type in System.Enum.GetValues(typeof(MonsterBattleType)))
            {
                if ((type & monsterConfig.BattleTypeEnum) != 0)
                {
                    if (!string.IsNullOrEmpty(typeText.text))
                    {
                        typeText.text += ",";
                    }
                    typeText.text += UIAssistantTool.MonsterTypeDic[type];
                }
            }

            desText.text = monsterConfig.Dec;

            // Attribute rows are filled before the slide-in starts.
            ShowEvent();

            rootView.StartCoroutine(ShowDetailedInfo());
        }

        /// <summary>
        /// 显示魔法详情
        /// </summary>
        public void ShowMagicValue(int magicId)
        {
            tran.gameObject.SetActive(true);

            magicConfig = rootView.magicConfig.configDataDic[magicId];

            cardName.text = magicConfig.Name;
            cardNameLength = cardName.preferredWidth;
            quality.text = magicConfig.MajorDec;
            quality.rectTransform.anchoredPosition = new Vector2(cardNameLength, quality.rectTransform.anchoredPosition.y);
            quality.rectTransform.sizeDelta = new Vector2(cardName.rectTransform.sizeDelta.x - quality.rectTransform.anchoredPosition.x, quality.rectTransform.sizeDelta.y);

            typeText.text = "技能";

            desText.text = magicConfig.Dec;

            // Rows are filled in AttributeDec order, and no player data is consulted for magic
            // cards.
            for (int i = 0; i < magicConfig.AttributeDec.Count; i++)
            {
                attributeConfig = rootView.attributeConfig.configDataDic[magicConfig.AttributeDec[i]];
                arbDataList[i].tran.gameObject.SetActive(true);
                arbDataList[i].typeId = attributeConfig.TypeId;
                arbDataList[i].name.text = attributeConfig.Name;
                arbDataList[i].var = attributeConfig.Var;
                // Value text is set only when level values exist; otherwise the row's value text
                // is cleared.
                if (attributeConfig.LevelVar.Count != 0)
                {
                    arbDataList[i].value.text = attributeConfig.MagicLevelVar;
                }
                else
                {
                    arbDataList[i].value.text = string.Empty;
                }
            }

            // Rows are reused between cards, so any row left over from a card with more attributes
            // is hidden here.
            for (int i = magicConfig.AttributeDec.Count; i < maxAttributeCount; i++)
            {
                arbDataList[i].tran.gameObject.SetActive(false);
            }

            rootView.StartCoroutine(ShowDetailedInfo());
        }

        /// <summary>
        /// 详情信息挤出效果实现
        /// </summary>
        private IEnumerator ShowDetailedInfo()
        {
            // Every child is first snapped 600 units left of its rest position, so a show that
            // starts mid-animation always starts from the same place.
            for (int i = 0; i < contentTran.childCount; i++)
            {
                contentTran.GetChild(i).localPosition = detailedInfoPosList[i] - new Vector3(hidePos, 0, 0);
            }

            maskTran.localPosition = maskPos - new Vector3(hidePos, 0, 0);
            maskTran.gameObject.SetActive(true);
            // The background moves at once, while each child starts 0.05 s after the previous one
            // and takes 0.15 s; with four children, the last starts at 0.15 s and arrives at 0.30
            // s.
            maskTran.DOLocalMoveX(maskPos.x, showTime);
            for (int i = 0; i < contentTran.childCount; i++)
            {
                Tweener tweener = contentTran.GetChild(i).DOLocalMoveX(detailedInfoPosList[i].x, showTime);
                yield return waitTime;
            }
        }

        /// <summary>
        /// Values come only from the player's unlocked monster data. Without that data, the loop
        /// fills each row's name and leaves its value empty.
        /// </summary>
        private void ShowEvent()
        {
            NetRaceInfo raceInfo = null;
            NetMonsterInfo monsterInfo = null;

            // The race is matched by monsterConfig.Race, and the monster within that race by
            // TypeId.
            raceInfo = BelriLix.Singleton<GameData>.Instance.UnlockMonsterList.Find(a => a.raceId == monsterConfig.Race);

            if (raceInfo != null)
            {
                monsterInfo = raceInfo.monsterInfoList.Find(a => a.monsterId == monsterConfig.TypeId);
            }

            for (int i = 0; i < monsterConfig.AttributeDec.Count; i++)
            {
                attributeConfig = rootView.attributeConfig.configDataDic[monsterConfig.AttributeDec[i]];
                arbDataList[i].typeId = attributeConfig.TypeId;
                arbDataList[i].tran.gameObject.SetActive(true);
                arbDataList[i].name.text = attributeConfig.Name;
                arbDataList[i].var = attributeConfig.Var;

                if (monsterInfo == null)
                {
                    arbDataList[i].value.text = string.Empty;
                    continue;
                }

                NetAttributeInfo attrInfo = monsterInfo.attrInfoList.Find(a => a.attrId == monsterConfig.AttributeDec[i]);

                if (attrInfo == null)
                {
                    arbDataList[i].value.text = string.Empty;
                    continue;
                }

                // The network value is scaled by 1/10000: 25000 becomes 2.5, and attrValue
                // truncates that to 2, which is used for the DecDic key lookups.
                float value = attrInfo.value * 0.0001f;
                arbDataList[i].attrValue = (int)value;

                // When level values exist, the text for level key 1 is shown and the other rules
                // are skipped.
                if (attributeConfig.LevelVarDic.Count > 0)
                {
                    arbDataList[i].value.text = attributeConfig.LevelVarDic[1];
                }
                else
                {
                    // For the Attack row, the name is replaced by the DecDic text keyed by the
                    // monster's AttackRange, when there is one.
                    if (arbDataList[i].var == "Attack" && attributeConfig.DecDic.ContainsKey(monsterConfig.AttackRange))
                    {
                        arbDataList[i].name.text = attributeConfig.DecDic[monsterConfig.AttackRange];
                    }
                    // If any DecDic value is "秒", the value is shown in seconds, as in "2.5秒".
                    if (attributeConfig.DecDic.ContainsValue("秒"))
                    {
                        arbDataList[i].value.text = value + "秒";
                    }
                    else if (arbDataList[i].var == "DistanceType")
                    {
                        // A known integer key shows its mapped text; any other distance shows "远程
                        // （value）".
                        if (attributeConfig.DecDic.ContainsKey(arbDataList[i].attrValue))
                        {
                            arbDataList[i].value.text = attributeConfig.DecDic[arbDataList[i].attrValue];
                        }
                        else
                        {
                            arbDataList[i].value.text = "远程 （" + value.ToString() + "）";
                        }
                    }
                    else if (attributeConfig.SpeedDic.Count != 0)
                    {
                        // The first SpeedDic entry, in enumeration order, whose key is at least
                        // the value supplies the text; if no key qualifies, the row's value text
                        // stays as it was.
                        foreach (var item in attributeConfig.SpeedDic)
                        {
                            if (value <= item.Key)
                            {
                                arbDataList[i].value.text = item.Value;
                                break;
                            }
                        }
                    }
                    else if (attributeConfig.DecDic.ContainsKey(arbDataList[i].attrValue))
                    {
                        arbDataList[i].value.text = attributeConfig.DecDic[arbDataList[i].attrValue];
                    }
                    else
                    {
                        // This is the fallback: the truncated integer is shown. When it is 0, a
                        // public field of monsterConfig with the same name as var supplies the
                        // displayed value instead.
                        arbDataList[i].value.text = arbDataList[i].attrValue.ToString();
                        if (arbDataList[i].attrValue == 0)
                        {
                            System.Reflection.FieldInfo[] fields = monsterConfig.GetType().GetFields();
                            for (int j = 0; j < fields.Length; j++)
                            {
                                if (fields[j].Name == arbDataList[i].var)
                                {
                                    arbDataList[i].value.text = fields[j].GetValue(monsterConfig).ToString();
                                }
                            }
                        }
                    }
                }
            }

            for (int i = monsterConfig.AttributeDec.Count; i < maxAttributeCount; i++)
            {
                arbDataList[i].tran.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows SelectPoint when selected, and Point otherwise.
        /// </summary>
        private void SetBtnState(Transform btnTran, bool select)
        {
            btnTran.Find("SelectPoint").gameObject.SetActive(select);
            btnTran.Find("Point").gameObject.SetActive(!select);
        }

        public void HideMonsterValue()
        {
            // The local hidePos shadows the field; the target is the background's rest x minus
            // 600.
            float hidePos = maskPos.x - this.hidePos;
            maskTran.DOLocalMoveX(hidePos, showTime)
                .OnComplete(() => maskTran.gameObject.SetActive(false));

            for (int i = 0; i < contentTran.childCount; i++)
            {
                // A copy of the index for the local function to capture, since the loop variable
                // is shared.
                int finalI = i;
                float value = detailedInfoPosList[finalI].x - this.hidePos;
                contentTran.GetChild(finalI).DOLocalMoveX(value, showTime)
                    .OnComplete(OnHideComplate);

                void OnHideComplate()
                {
                    // Only the last child's tween deactivates the panel. All the hide tweens start
                    // together with the same duration, so they finish at about the same time.
                    if (finalI + 1 >= contentTran.childCount)
                    {
                        tran.gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Hides the panel at once, with no slide-out.
        /// </summary>
        public void DisableTran()
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Widgets and data for one attribute row; the Show methods set typeId, var and attrValue, and
    /// ShowEvent's value rules read var and attrValue.
    /// </summary>
    public class AttributeBaseData
    {
        /// <summary>
        /// 属性类型的id
        /// </summary>
        public int typeId;
        /// <summary>
        /// 属性的VAR
        /// </summary>
        public string var;
        /// <summary>
        /// 数值
        /// </summary>
        public int attrValue;
        /// <summary>
        /// 物体
        /// </summary>
        public Transform tran;
        /// <summary>
        /// 名称文本
        /// </summary>
        public Text name;
        /// <summary>
        /// 数值文本
        /// </summary>
        public Text value;
    }
}
