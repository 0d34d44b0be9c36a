/*
 * Resource type for research items; it adds no members of its own.
 */
using Mirror;
using UnityEngine;
using System.Runtime.CompilerServices;

public class ResearchInfo : ResourceInfo {
}
