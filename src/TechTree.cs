using System.Collections.Generic;
using UnityEngine;

// The tech tree page: the research pick waiting at the pedestal, and a pool of node widgets.
public class TechTree : MonoBehaviour
{
    public static TechTree instance;

    public ResearchSelectionUnlock researchSelection;
    public TechTreeNodeUI nodePrefab;
    public List<TechTreeNodeUI> nodePool = new List<TechTreeNodeUI>();

    public void Awake()
    {
        instance = this;
    }

    // Null when no pick is waiting.
    public ResearchSelectionUnlock GetResearchSelectionResult()
    {
        return researchSelection;
    }

    // Reuses a hidden node of the pool, else makes a new one from the prefab; the node is shown.
    public TechTreeNodeUI GetNewTechTreeNodeFromTechTreeNodeUIPool()
    {
        TechTreeNodeUI node = nodePool.Find(n => n != null && !n.gameObject.activeSelf);
        if (node == null)
        {
            node = Instantiate(nodePrefab, transform);
            nodePool.Add(node);
        }
        node.gameObject.SetActive(true);
        return node;
    }
}
