/*
 * A singleton keeps one shared list of inserter events, and readers get that list itself rather
 * than a copy, so a change made through one caller shows to every other. Each event nests the
 * inserter's state, its targets and their machines.
 */
using System.Collections.Generic;

// Inserter moves recorded for the quest conditions: which inserter, what it holds, what it feeds.
public class InserterEventController
{
    public static InserterEventController Instance { get; } = new InserterEventController();

    public List<InserterEvent> events = new List<InserterEvent>();

    public int eventCount => events.Count;

    public List<InserterEvent> GetInserterEvents()
    {
        return events;
    }

    public class InserterEvent
    {
        /// <summary>
        /// Nested objects start non-null, so readers can reach the obj fields without null checks.
        /// </summary>
        public InserterState obj = new InserterState();
    }

    public class InserterState
    {
        public List<InserterTarget> MyInserterTargets = new List<InserterTarget>();
        public int heldResourceId;
        public InserterFilter filter;
    }

    public class InserterTarget
    {
        public TargetMachine obj = new TargetMachine();
    }

    public class TargetMachine
    {
        public BuilderInfo info;
        public MachineTypeEnum type;
    }

    public class InserterFilter
    {
        public int LockedFilter;
    }
}
