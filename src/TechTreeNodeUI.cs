/*
 * Stores a node's context in plain fields: Init overwrites all five, so a widget reused from
 * TechTree's pool carries nothing over from its previous unlock once Init is called.
 */
using System;
using UnityEngine;

// A tech tree node widget showing one unlock.
public class TechTreeNodeUI : MonoBehaviour
{
    public TechTree tree;
    public TechUnlockCatalog.Object catalogObject;
    public Unlock unlock;
    public TechTreeButton.ButtonType buttonType;
    public Action onClick;

    public void Init(TechTree tree, TechUnlockCatalog.Object catalogObject, Unlock unlock, TechTreeButton.ButtonType buttonType, Action onClick)
    {
        this.tree = tree;
        this.catalogObject = catalogObject;
        this.unlock = unlock;
        this.buttonType = buttonType;
        this.onClick = onClick;
    }
}
