/*
 * Builds entity sessions by choosing a concrete session class from a monster attribute type,
 * creating a GameObject for it under an optional named parent and adding the session as a
 * component. The public overload maps seventeen attribute types to classes and returns null for
 * any other. It then places the object at the given position and angles and calls Init. The
 * private four-argument overload maps only the two tower types, and its generic helper returns the
 * component without placing or initialising it.
 */
using UnityEngine;

namespace CellWar
{
    public class EntitySessionFactory
    {
        public EntitySessionFactory() { }

        static EntitySession CreateSession(ConfigData.MonsterAttributeType monsterAtt, EntitySessionData entityData, string name, string parent)
        {
            if (monsterAtt == ConfigData.MonsterAttributeType.MainTower)
            {
                return CreateSession<GuoWangTaSession>(entityData, name, parent);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.SecondTower)
            {
                return CreateSession<HuWeiTaSession>(entityData, name, parent);
            }

            return null;
        }

        static T CreateSession<T>(EntitySessionData entityData, string name, string parent) where T : EntitySession
        {
            T ret = null;
            GameObject parentGameObject = null;
            // A non-empty parent names a GameObject to look up, and GameObject.Find sees only
            // active objects. If none is found, a new root object with that name is made at the
            // origin, and later Find calls pick it up.
            if (!string.IsNullOrEmpty(parent))
            {
                parentGameObject = GameObject.Find(parent);
                if (parentGameObject == null)
                {
                    parentGameObject = new GameObject(parent);
                    parentGameObject.transform.position = Vector3.zero;
                    parentGameObject.transform.rotation = Quaternion.identity;
                }
            }
            // Null or empty names fall back to "Entity".
            if (string.IsNullOrEmpty(name))
            {
                name = "Entity";
            }

            var gameObject = new GameObject(name);
            if (parentGameObject != null)
            {
                // SetParent with false keeps the object's local values, and then the local
                // position and the world angles are zeroed.
                gameObject.transform.SetParent(parentGameObject.transform, false);
                gameObject.transform.localPosition = Vector3.zero;
                gameObject.transform.eulerAngles = Vector3.zero;
            }
            else
            {
                gameObject.transform.position = Vector3.zero;
                gameObject.transform.eulerAngles = Vector3.zero;
            }
            
            // Init is not called here; only the five-argument overload calls it.
            ret = gameObject.AddComponent<T>();

            return ret;
        }

        public static EntitySession CreateSession(ConfigData.MonsterAttributeType monsterAtt, EntitySessionData entityData, string name, string parent,
            Vector3 pos, Vector3 angle)
        {
            if (monsterAtt == ConfigData.MonsterAttributeType.MainTower)
            {
                return CreateSession<GuoWangTaSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.SecondTower)
            {
                return CreateSession<HuWeiTaSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.XiaoYanGuai)
            {
                return CreateSession<XiaoYanGuaiSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.HeiMaoJingZhang)
            {
                return CreateSession<HeiMaoJingZhangSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.DaYanGuai)
            {
                return CreateSession<DaYanGuaiSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.DaoCaoRen)
            {
                return CreateSession<DaoCaoRenSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.KeBi)
            {
                return CreateSession<KeBiSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.ZhuanDiGongRen)
            {
                return CreateSession<ZhuanDiGongRenSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.BangQiuJingGuan)
            {
                return CreateSession<BangQiuJingGuanSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.AtomicBomb)
            {
                return CreateSession<YuanZiDanSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.NengLiangTa)
            {
                return CreateSession<NengLiangTaSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.KuangZhanShi)
            {
                return CreateSession<KuangZhanShiSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.GuoWang)
            {
                return CreateSession<GuoWangSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.WuRenJi)
            {
                return CreateSession<WuRenJiSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.LueShiZheNvWang)
            {
                return CreateSession<LueShiZheNvWangSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.DengLiZiPingZhang)
            {
                return CreateSession<DengLiZiPingZhangSession>(entityData, name, parent, pos, angle);
            }
            else if (monsterAtt == ConfigData.MonsterAttributeType.ShaChong)
            {
                return CreateSession<ShaChongSession>(entityData, name, parent, pos, angle);
            }
            // Any attribute type not listed above yields null, and no GameObject is created.
            return null;
        }

        public static T CreateSession<T>(EntitySessionData entityData, string name, string parent,
            Vector3 pos, Vector3 angle) where T : EntitySession
        {
            T ret = CreateSession<T>(entityData, name, parent);
            if (ret != null)
            {
                // Without a parent, pos and angle are world values; with one, they are local to
                // the parent. For example, pos (1,0,0) under an unrotated, unscaled parent at
                // (10,0,0) puts the entity at world (11,0,0).
                if (string.IsNullOrEmpty(parent))
                {
                    ret.transform.position = pos;
                    ret.transform.eulerAngles = angle;
                }
                else
                {
                    ret.transform.localPosition = pos;
                    ret.transform.localEulerAngles = angle;
                }
                // Init runs after placement and always with autoRuning true, so OnLoadEntityBegin
                // already sees the final transform.
                ret.Init(entityData, true);
            }
            return ret;
        }
    }
}
