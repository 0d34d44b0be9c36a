/*
 * An empty serializable class; its instances carry no data.
 */
using System;

[Serializable]
public class PooledBuildEffectData
{
}
