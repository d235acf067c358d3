/*
 * Mail item definition with grouping fields, gold, gem, goods and experience rewards, and item
 * rewards.
 */
using UnityEngine;

public class BelviriaMailBoxData {
    public string id;
    public string name;
    public string description;
    public int source;
    public int category;
    public int subCategory;
    public bool countable;
    public int goldReward;
    public int gemReward;
    public int goodsReward;
    public int expReward;
    public BelviriaMaterialData[] itemReward;
}
