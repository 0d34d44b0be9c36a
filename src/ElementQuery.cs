// What an element search looks for and how far it reaches.
public class ElementQuery
{
    /// <summary>
    /// Compared as an exact string; ElementsNearPoint answers only "TransitCable" and fails for
    /// anything else.
    /// </summary>
    public string filter;
    public GenericQueryOptions genericOptions;
    public ResultOptions resultOptions;
    public BuiltElement customOptions;

    public class GenericQueryOptions
    {
        public enum GroupBy
        {
            Element,
            Chunk,
        }

        /// <summary>
        /// Maximum distance from the point; ElementsNearPoint also keeps elements at exactly this
        /// distance.
        /// </summary>
        public float range;
        public GroupBy groupBy;
        public bool onePerChunk;
        public bool requireInLoadingRange;
        public bool obeyElementChunkArrangement;
    }

    public class ResultOptions
    {
        public bool passthrough;
    }
}
