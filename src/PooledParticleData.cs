/*
 * An empty serializable class; its instances have no fields to save.
 */
using System;

[Serializable]
public class PooledParticleData
{
}
