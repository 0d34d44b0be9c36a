/*
 * Keeps the world's energy accumulators in one shared list and visits them in order: each entry is
 * copied to a local, handed to the visitor by ref, then stored back in its slot.
 */
using System.Collections.Generic;

// The energy accumulators in the world.
public static class EnergyAccumulator
{
    public delegate void BreakableVisitor(ref AccumulatorInstance instance, out bool earlyOut);
    public delegate void Visitor(ref AccumulatorInstance instance);

    public static AccumulatorList accumulators = new AccumulatorList();

    public class AccumulatorList
    {
        public List<AccumulatorInstance> instances = new List<AccumulatorInstance>();

        // Visits each accumulator until the visitor asks to stop.
        public void ForEachBreakable(BreakableVisitor visitor)
        {
            for (int i = 0; i < instances.Count; i++)
            {
                var instance = instances[i];
                visitor(ref instance, out bool earlyOut);
                // Stored back before earlyOut is checked, so changes from the visit that stops the
                // loop are still kept.
                instances[i] = instance;
                if (earlyOut)
                    return;
            }
        }

        /// <summary>
        /// Visits every entry and cannot stop early.
        /// </summary>
        public void ForEach(Visitor visitor)
        {
            for (int i = 0; i < instances.Count; i++)
            {
                var instance = instances[i];
                visitor(ref instance);
                instances[i] = instance;
            }
        }
    }
}
