/// <summary>
/// The shape a run must contain to win. targetFreq and freqErrorMargin are stored but Destroyed
/// never reads them.
/// </summary>
public class DoomsdayTarget
{
    public SignalShape targetShape;
    public float targetFreq;
    public float freqErrorMargin;

    public DoomsdayTarget(SignalShape shape, float freq, float errorMargin = 30)
    {
        targetShape = shape;
        targetFreq = freq;
        freqErrorMargin = errorMargin;
    }

    public static DoomsdayTarget newTarget()
    {
        var allShapes = System.Enum.GetValues(typeof(SignalShape));
        System.Random rand = new System.Random();
        // Starts at index 1, so the first value in SignalShape's declared order is never picked. A
        // BLACK pick rerolls. The frequency falls in 400 to 599.
        SignalShape randomShape = (SignalShape)allShapes.GetValue(rand.Next(1, allShapes.Length));
        float randomFreq = rand.Next(400, 600);

        if (randomShape == SignalShape.BLACK)
            return newTarget();
        return new DoomsdayTarget(randomShape, randomFreq);
    }

    /// <summary>
    /// True when any shape in the signal equals the target. A null or empty signal, or one whose
    /// first shape is BLACK, is always false.
    /// </summary>
    public bool Destroyed(Signal sig)
    {
        bool shapeChk = false;
        bool freqChk = false;

        // check shape
        // due to shape composition, we need to check if any of the signal shape components match the target shape
        if (sig != null && sig.Shape.Length > 0 && sig.Shape[0] != SignalShape.BLACK)
            foreach (var shape in sig.Shape)
            {
                if (shape == targetShape)
                {
                    shapeChk = true;
                }
            }

        return shapeChk ? true : freqChk;
    }
}
