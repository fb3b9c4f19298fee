using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 戰鬥單位產生器：依 UnitInfo 建立單位，並回收、重複使用單位的實體
/// <para>實體的 prefab 與寵物相同，放在 assetbundle "units_chr"，以 UnitInfo.prefabName 取得</para>
/// </summary>
public class UnitGenerater
{
    private const string UnitBundleFolder = "units_chr";

    /// <summary>
    /// 已載入的 prefab，以模型名稱為 key
    /// </summary>
    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// 回收後等待重複使用的實體 (墓地)，以模型名稱為 key
    /// </summary>
    private Dictionary<string, List<GameObject>> grave = new Dictionary<string, List<GameObject>>();

    public UnitGenerater()
    {
    }

    /// <summary>
    /// 建立單位
    /// </summary>
    /// <param name="id">單位編號</param>
    /// <param name="info">單位資料</param>
    /// <param name="forceNew">是否不使用墓地中的實體，一定建立新的</param>
    public UnitType GenerateUnit<UnitType>(int id, UnitInfo info, bool forceNew) where UnitType : ActionUnit, new()
    {
        UnitType unit = new UnitType();
        unit.ID = id;
        unit.Size = Mathf.Max(1, (int)info.Size);
        // Attributes come before the entity, because setting an animated entity reads them.
        unit.Attribute = new UnitAttribute(unit, info);
        unit.Life = unit.MaxLife;
        unit.Entity = GetEntity(info.prefabName, forceNew);

        if (unit.Entity != null)
        {
            // Hits on the entity's colliders reach the unit through its receivers.
            foreach (UnitTriggerReceiver receiver in unit.Entity.GetComponentsInChildren<UnitTriggerReceiver>(true))
            {
                receiver.Connect(unit);
            }
            foreach (UpdateEnemyRenderLayer renderLayer in unit.Entity.GetComponentsInChildren<UpdateEnemyRenderLayer>(true))
            {
                renderLayer.SetTargetUnit(unit);
            }
        }
        return unit;
    }

    /// <summary>
    /// 回收單位：實體放回墓地，單位解除參照
    /// </summary>
    public void Recycle(Unit_Charactor unit)
    {
        if (unit == null)
            return;

        GameObject entity = unit.Entity;
        if (entity != null)
        {
            foreach (UnitTriggerReceiver receiver in entity.GetComponentsInChildren<UnitTriggerReceiver>(true))
            {
                receiver.Unconnect(unit);
            }
            foreach (UpdateEnemyRenderLayer renderLayer in entity.GetComponentsInChildren<UpdateEnemyRenderLayer>(true))
            {
                renderLayer.ClearTargetUnit(unit);
            }
            entity.SetActive(false);
            GetGrave(entity.name).Add(entity);
        }
        unit.ClearReference();
    }

    /// <summary>
    /// 清除墓地中所有的實體
    /// </summary>
    public void ClearGrave()
    {
        foreach (List<GameObject> entities in grave.Values)
        {
            foreach (GameObject entity in entities)
            {
                if (entity != null)
                    GameObject.Destroy(entity);
            }
        }
        grave.Clear();
    }

    /// <summary>
    /// 預先建立實體放進墓地
    /// </summary>
    public void PreInstantiate(string modelName, int numbers)
    {
        for (int i = 0; i < numbers; i++)
        {
            GameObject entity = CreateEntity(modelName);
            if (entity == null)
                return;
            entity.SetActive(false);
            GetGrave(modelName).Add(entity);
        }
    }

    private GameObject GetEntity(string modelName, bool forceNew)
    {
        List<GameObject> entities = GetGrave(modelName);
        // Entities destroyed with their scene are skipped.
        entities.RemoveAll(entity => entity == null);
        if (!forceNew && entities.Count > 0)
        {
            GameObject entity = entities[entities.Count - 1];
            entities.RemoveAt(entities.Count - 1);
            entity.SetActive(true);
            return entity;
        }
        return CreateEntity(modelName);
    }

    private GameObject CreateEntity(string modelName)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(modelName, out prefab))
        {
            prefab = AssetBundleManager.Instance.GetAssetBundleMainAsset(UnitBundleFolder, modelName, typeof(GameObject)) as GameObject;
            // A missing prefab is kept as null too, so it is not looked up again and again.
            prefabs.Add(modelName, prefab);
        }
        if (prefab == null)
        {
            Debug.LogWarning("Unit prefab not found: " + modelName);
            return null;
        }

        GameObject entity = GameObject.Instantiate(prefab) as GameObject;
        // The name is the grave's key when the entity comes back.
        entity.name = modelName;
        return entity;
    }

    private List<GameObject> GetGrave(string modelName)
    {
        List<GameObject> entities;
        if (!grave.TryGetValue(modelName, out entities))
        {
            entities = new List<GameObject>();
            grave.Add(modelName, entities);
        }
        return entities;
    }
}
