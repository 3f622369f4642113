using System.Collections.Generic;
using BelriLix;
using CellWar;
using UnityEngine;

/// <summary>
/// Fog of war of the local player. The local side's monsters reveal circles on the ground
/// (MonsterVisionSignal); the monsters, radar points and effects registered through FOWSignal are
/// drawn while they are not the enemy's (the HP bars follow the same rule, MonsterSession.cs) or
/// stand in a revealed circle, checked on each FogUpdateSignal.
/// </summary>
public class FOWLogic : Singleton<FOWLogic>
{
    /// <summary>
    /// Whether the local player is the host; set before Init.
    /// </summary>
    public bool isHost;

    /// <summary>
    /// Vision of the local side's monsters, by monster id.
    /// </summary>
    private Dictionary<int, FOWEffectRevealer> m_revealers = new Dictionary<int, FOWEffectRevealer>();
    /// <summary>
    /// Monster models by render id, with their monster id.
    /// </summary>
    private Dictionary<int, KeyValuePair<int, GameObject>> m_monsters = new Dictionary<int, KeyValuePair<int, GameObject>>();
    /// <summary>
    /// Race radar points and effects by render id, with their camp.
    /// </summary>
    private Dictionary<int, KeyValuePair<CampType, RenderObject>> m_renders = new Dictionary<int, KeyValuePair<CampType, RenderObject>>();
    /// <summary>
    /// Effect objects with their camp.
    /// </summary>
    private Dictionary<Transform, CampType> m_trans = new Dictionary<Transform, CampType>();
    private List<Transform> m_goneTrans = new List<Transform>();

    public void Init()
    {
        var signal = Singleton<FOWSignal>.Instance;
        signal.MonsterVisionSignal.AddListener(OnMonsterVision);
        signal.FogUpdateSignal.AddListener(OnFogUpdate);
        signal.AddVisibleRaceRoSignal.AddListener(OnAddRender);
        signal.AddVisibleFxSignal.AddListener(OnAddRender);
        signal.AddVisibleMonsterRoSignal.AddListener(OnAddMonster);
        signal.AddVisibleFxTranSignal.AddListener(OnAddTran);
        signal.RemoveVisibleRaceRoSignal.AddListener(OnRemoveRender);
        signal.RemoveVisibleFxIdSignal.AddListener(OnRemoveRender);
        signal.RemoveVisibleMonsterRoSignal.AddListener(OnRemoveMonster);
        signal.RemoveVisibleFxTranSignal.AddListener(OnRemoveTran);
    }

    public void Dispose()
    {
        var signal = Singleton<FOWSignal>.Instance;
        signal.MonsterVisionSignal.RemoveListener(OnMonsterVision);
        signal.FogUpdateSignal.RemoveListener(OnFogUpdate);
        signal.AddVisibleRaceRoSignal.RemoveListener(OnAddRender);
        signal.AddVisibleFxSignal.RemoveListener(OnAddRender);
        signal.AddVisibleMonsterRoSignal.RemoveListener(OnAddMonster);
        signal.AddVisibleFxTranSignal.RemoveListener(OnAddTran);
        signal.RemoveVisibleRaceRoSignal.RemoveListener(OnRemoveRender);
        signal.RemoveVisibleFxIdSignal.RemoveListener(OnRemoveRender);
        signal.RemoveVisibleMonsterRoSignal.RemoveListener(OnRemoveMonster);
        signal.RemoveVisibleFxTranSignal.RemoveListener(OnRemoveTran);
        foreach (var revealer in m_revealers.Values)
        {
            revealer.Release();
        }
        m_revealers.Clear();
        m_monsters.Clear();
        m_renders.Clear();
        m_trans.Clear();
    }

    /// <summary>
    /// True when the point (on x and z) lies in the circle of a valid revealer of the local side.
    /// </summary>
    public bool IsFxCanShow(Vector3 worldPos)
    {
        foreach (var revealer in m_revealers.Values)
        {
            if (!revealer.IsValid())
                continue;
            Vector3 pos = revealer.GetPosition();
            float dx = worldPos.x - pos.x;
            float dz = worldPos.z - pos.z;
            float radius = revealer.GetRadius();
            if (dx * dx + dz * dz <= radius * radius)
                return true;
        }
        return false;
    }

    private void OnMonsterVision(int id, Transform tran, float radius)
    {
        FOWEffectRevealer old;
        if (m_revealers.TryGetValue(id, out old))
            old.Release();
        var revealer = FOWEffectRevealer.Get();
        revealer.InitInfo(id, tran, radius);
        m_revealers[id] = revealer;
    }

    private void OnAddRender(CampType camp, RenderObject ro)
    {
        m_renders[ro.Id] = new KeyValuePair<CampType, RenderObject>(camp, ro);
    }

    private void OnAddMonster(int id, GameObject go, RenderObject ro)
    {
        m_monsters[ro.Id] = new KeyValuePair<int, GameObject>(id, go);
    }

    private void OnAddTran(CampType camp, Transform tran)
    {
        m_trans[tran] = camp;
    }

    private void OnRemoveRender(int renderId)
    {
        m_renders.Remove(renderId);
    }

    /// <summary>
    /// A dead monster stops revealing too.
    /// </summary>
    private void OnRemoveMonster(int renderId)
    {
        KeyValuePair<int, GameObject> monster;
        if (!m_monsters.TryGetValue(renderId, out monster))
            return;
        m_monsters.Remove(renderId);
        FOWEffectRevealer revealer;
        if (m_revealers.TryGetValue(monster.Key, out revealer))
        {
            revealer.Release();
            m_revealers.Remove(monster.Key);
        }
    }

    private void OnRemoveTran(Transform tran)
    {
        m_trans.Remove(tran);
    }

    /// <summary>
    /// Moves the revealers, then draws every registered object that is not the enemy's and the
    /// enemy's that stand in vision. All are set, since pooled objects pass between camps.
    /// </summary>
    private void OnFogUpdate()
    {
        int deltaMS = (int)(Time.deltaTime * 1000);
        foreach (var revealer in m_revealers.Values)
        {
            revealer.Update(deltaMS);
        }

        var monsters = Singleton<BattleData>.Instance.MonsterDic;
        foreach (var item in m_monsters.Values)
        {
            MonsterSession session;
            if (item.Value != null && monsters.TryGetValue(item.Key, out session))
                SetShow(session.SessionData.Camp, item.Value.transform);
        }
        foreach (var item in m_renders.Values)
        {
            if (item.Value.GameTransform != null)
                SetShow(item.Key, item.Value.GameTransform);
        }
        foreach (var item in m_trans)
        {
            if (item.Key == null)
                m_goneTrans.Add(item.Key);
            else
                SetShow(item.Value, item.Key);
        }
        foreach (var tran in m_goneTrans)
        {
            m_trans.Remove(tran);
        }
        m_goneTrans.Clear();
    }

    private void SetShow(CampType camp, Transform tran)
    {
        bool show = camp != CampType.Enemy || IsFxCanShow(tran.position);
        foreach (var renderer in tran.GetComponentsInChildren<Renderer>(true))
        {
            renderer.enabled = show;
        }
    }
}
