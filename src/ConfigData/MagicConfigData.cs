/*
 * Serializable config row for a spell: costs, ids, display strings, and raw strings that the
 * properties turn into typed values. QualityType and EffectArea cast the stored ints straight to
 * enums. WarningType, ShowPos, ShowRot and ShowSca parse strings on first read and cache the
 * result in fields, with zero or Null marking a value as not yet parsed.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ConfigData
{
    [System.Serializable]
    public class MagicConfigData
    {
        /// <summary>
        /// 消耗能量
        /// </summary>
        public int UserCostEnergy;

        /// <summary>
        /// 消耗法力
        /// </summary>
        public int UserCostMana;

        /// <summary>
        /// There is no range check, so any int casts, including values that no enum member names.
        /// </summary>
        public MonsterQualityType QualityType { get { return (MonsterQualityType)Quality; } }

        public MagicEffectArea EffectArea { get { return (MagicEffectArea)FunctionArea; } }

        private MagicWarningType _WarningType;
        /// <summary>
        /// 法术警戒范围类型
        /// </summary>
        public MagicWarningType WarningType
        {
            get
            {
                if (_WarningType == MagicWarningType.Null)
                {
                    // WarningRange is read as "kind_a_b". Kind 1 is a rectangle of length a and
                    // width b; for example "1_4_2" gives 4 by 2. Kind 2 is a circle of radius a,
                    // as in "2_3". Any other kind leaves Null, so the string is parsed again on
                    // every get.
                    string[] array = WarningRange.Split('_');
                    // array[0] is parsed up to twice, and a non-number there makes the getter
                    // throw FormatException.
                    if (int.Parse(array[0]) == 1)
                    {
                        this._WarningType = MagicWarningType.Square;
                        this.SquareLength = int.Parse(array[1]);
                        this.SquareWidth = int.Parse(array[2]);
                    }
                    else if (int.Parse(array[0]) == 2)
                    {
                        this._WarningType = MagicWarningType.Circular;
                        this.CircularRadius = int.Parse(array[1]);
                    }
                }
                return _WarningType;
            }
        }

        /// <summary>
        /// 矩形警戒范围长
        /// </summary>
        public int SquareLength;
        /// <summary>
        /// 矩形警戒范围宽
        /// </summary>
        public int SquareWidth;
        /// <summary>
        /// 圆形警戒范围半径
        /// </summary>
        public int CircularRadius;

        private Vector3 showPos = Vector3.zero;
        /// <summary>
        /// A zero vector counts as unparsed, so a configured (0,0,0) is parsed again on every get.
        /// One parse fills position, rotation and scale together.
        /// </summary>
        public Vector3 ShowPos
        {
            get
            {
                if (showPos == Vector3.zero)
                {
                    SetShowPrefabXYZ();
                }
                return showPos;
            }
        }
        private Vector3 showRot = Vector3.zero;
        public Vector3 ShowRot
        {
            get
            {
                if (showRot == Vector3.zero)
                {
                    SetShowPrefabXYZ();
                }
                return showRot;
            }
        }
        private Vector3 showSca = Vector3.zero;
        public Vector3 ShowSca
        {
            get
            {
                if (showSca == Vector3.zero)
                {
                    SetShowPrefabXYZ();
                }
                return showSca;
            }
        }

        /// <summary>
        /// Expects three comma-separated groups of three underscore-separated floats: position,
        /// then rotation, then scale. The floats are read with the invariant culture, so a dot is
        /// always the decimal mark. For example, "0_1_0,0_90_0,1_1_1" gives position (0,1,0),
        /// rotation (0,90,0) and scale (1,1,1).
        /// </summary>
        private void SetShowPrefabXYZ()
        {
            string[] arry = ShowPrefabXYZ.Split(',');
            // With fewer than three groups all three vectors stay zero, and every get tries again.
            if (arry.Length < 3)
            {
                return;
            }
            string[] pos = arry[0].Split('_');
            showPos = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
            string[] rot = arry[1].Split('_');
            showRot = new Vector3(float.Parse(rot[0], CultureInfo.InvariantCulture), float.Parse(rot[1], CultureInfo.InvariantCulture), float.Parse(rot[2], CultureInfo.InvariantCulture));
            string[] sca = arry[2].Split('_');
            showSca = new Vector3(float.Parse(sca[0], CultureInfo.InvariantCulture), float.Parse(sca[1], CultureInfo.InvariantCulture), float.Parse(sca[2], CultureInfo.InvariantCulture));
        }


        public int TypeId;

        public string Name;

        public int Race;

        public int Quality;


        //消耗货币
        public int DeployCost;

        public int Level;

        //法术id
        public int SkillId;


        public string Avatar;

        public string ShowPrefab;
        public string ShowPrefabXYZ;

        public int FunctionArea;

        /// <summary>
        /// WarningType parses this field and fills SquareLength and SquareWidth or CircularRadius.
        /// Those fields stay 0 until WarningType has been read once.
        /// </summary>
        public string WarningRange;

        public List<int> AttributeDec;

        public string Dec;

        public string MajorDec;


    }
}
