using UnityEngine;

// A column of the tech tree grid holding the nodes of one category.
public class TechTreeCategoryContainer : MonoBehaviour
{
	public Unlock.TechCategory category;
}
