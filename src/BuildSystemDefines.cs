/*
 * A data asset that holds the list of research core definitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildSystemDefines : ScriptableObject
{
    public List<ResearchCoreDefinition> researchCores = new List<ResearchCoreDefinition>();
}
