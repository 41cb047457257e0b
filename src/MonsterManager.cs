/*
 * Spawns, repositions and hides monsters for MONSTER_ACTION events and keeps every spawned
 * instance in Monsters, which GameManager.LoadSavedProgress also walks. Instances are matched by
 * name: the lower-cased enum name wrapped as "ch_...(clone)" must equal the lower-cased instance
 * name, which holds for clones of the "CH_" prefabs. SPAWN reuses a matching instance if one
 * exists and otherwise instantiates from the asset bundle held by GameManager, so that bundle must
 * be loaded first. DISABLE deactivates matching instances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
public class MonsterManager
{
    public List<GameObject> Monsters = new List<GameObject>();

    public void SubscribeEvents()
    {
        Managers.Instance.m_EventManager.AddListener<MonsterActionParameters>(EVENT.MONSTER_ACTION, OnMonsterAction);
    }
    public void UnsubscribeEvents()
    {
        Managers.Instance.m_EventManager.RemoveListener<MonsterActionParameters>(EVENT.MONSTER_ACTION, OnMonsterAction);
    }

    void OnMonsterAction(MonsterActionParameters parameters)
    {
        // For example MONSTERS.SOLDIER gives "ch_soldier(clone)", which matches an instance named
        // "CH_Soldier(Clone)".
        string monsterName = "ch_" + parameters.Monster.ToString().ToLower() + "(clone)";
        if (parameters.Action == MONSTER_ACTION.SPAWN)
        {
            //If no monsters on the list just spawn this one
            if (Monsters.Count == 0)
            {
                SpawnMonster(parameters);
            }
            else
            {
                //See if a monster of this type already exists
                bool found = Monsters.Any(monster => monster.name.ToLower() == monsterName);
                //Spawn one if not
                if (!found)
                {
                    SpawnMonster(parameters);
                }
                else
                {
                    // Every matching instance is reused, except that the old lady branch returns
                    // after the first match.
                    for (int i = 0; i < Monsters.Count; ++i)
                    {
                        if (Monsters[i].name.ToLower() == monsterName)
                        {
                            Monsters[i].SetActive(true);
                            // The old lady is placed by setting its transform directly and has
                            // each material's alpha set back to maxAlpha.
                            if (parameters.Monster == MONSTERS.OLDLADY)
                            {
                                Monsters[i].transform.position = parameters.Location;
                                Monsters[i].transform.rotation = Quaternion.Euler(parameters.Rotation);
                                foreach (Material material in Monsters[i].GetComponentInChildren<MonsterFade>().monsterMaterials)
                                {
                                    Color color = material.color;
                                    color.a = Monsters[i].GetComponentInChildren<MonsterFade>().maxAlpha;
                                    material.color = color;
                                }
                                Monsters[i].GetComponentInChildren<MonsterFade>().minDistance = 2;
                                if (parameters.IsIdleState)
                                {
                                    // When IsIdleState is false the current state is left as it
                                    // is.
                                    Monsters[i].GetComponent<OldLady>().SetState(parameters.IsIdleState);
                                }
                                return;
                            }
                            else
                            {
                                // Other monsters move with NavMeshAgent.Warp, which moves the
                                // agent together with its transform.
                                Monsters[i].GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(parameters.Location);
                                Monsters[i].GetComponent<UnityEngine.AI.NavMeshAgent>().transform.rotation = Quaternion.Euler(parameters.Rotation);

                                if (parameters.IsIdleState)
                                {
                                    Monsters[i].GetComponent<Monster>().currentState = MONSTER_STATE.IDLE;
                                }
                            }
                        }
                    }
                }
            }
        }
        else if (parameters.Action == MONSTER_ACTION.DISABLE)
        {
            // Disabled instances stay in Monsters, so a later SPAWN finds and reactivates them
            // instead of creating a copy.
            for (int i = 0; i < Monsters.Count; ++i)
            {
                if (Monsters[i].name.ToLower() == monsterName)
                {
                    Monsters[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Instances get their names from the "CH_" assets with "(Clone)" appended, which the name
    /// match above depends on. The footprint monster ignores IsIdleState, and any other enum value
    /// spawns nothing.
    /// </summary>
    private void SpawnMonster(MonsterActionParameters parameters)
    {
        if (parameters.Monster == MONSTERS.OUTSIDER)
        {
            GameObject tempMonsterObject = GameObject.Instantiate(Managers.Instance.m_GameManager.monstersAssetBundle.LoadAsset("CH_Outsider") as GameObject, parameters.Location, Quaternion.Euler(parameters.Rotation));
            if (parameters.IsIdleState)
            {
                tempMonsterObject.GetComponent<Outsider>().currentState = MONSTER_STATE.IDLE;
            }
            Monsters.Add(tempMonsterObject);
        }
        else if (parameters.Monster == MONSTERS.SOLDIER)
        {
            GameObject tempMonsterObject = GameObject.Instantiate(Managers.Instance.m_GameManager.monstersAssetBundle.LoadAsset("CH_Soldier") as GameObject, parameters.Location, Quaternion.Euler(parameters.Rotation));
            if (parameters.IsIdleState)
            {
                tempMonsterObject.GetComponent<Soldier>().currentState = MONSTER_STATE.IDLE;
            }
            Monsters.Add(tempMonsterObject);
        }
        else if (parameters.Monster == MONSTERS.OLDLADY)
        {
            GameObject tempMonsterObject = GameObject.Instantiate(Managers.Instance.m_GameManager.monstersAssetBundle.LoadAsset("CH_OldLady") as GameObject, parameters.Location, Quaternion.Euler(parameters.Rotation));
            if (parameters.IsIdleState)
            {
                tempMonsterObject.GetComponent<OldLady>().isInIdleState = true;
            }
            Monsters.Add(tempMonsterObject);
        }
        else if (parameters.Monster == MONSTERS.FOOTPRINTMONSTER)
        {
            GameObject tempMonsterObject = GameObject.Instantiate(Managers.Instance.m_GameManager.monstersAssetBundle.LoadAsset("CH_FootprintMonster") as GameObject, parameters.Location, Quaternion.Euler(parameters.Rotation));
            Monsters.Add(tempMonsterObject);
        }
    }
}
