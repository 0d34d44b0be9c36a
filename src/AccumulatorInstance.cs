// A placed energy accumulator and the charge it holds.
public struct AccumulatorInstance
{
    public Accumulator accumulator;

    public struct Accumulator
    {
        public bool InWorld;
        public float Charge;
    }
}
