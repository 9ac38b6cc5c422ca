/*
 * A signal is an array of shapes plus a frequency and a power. The static methods merge several
 * signals by averaging their frequency and taking the distinct union of their shapes. SumSignal
 * then collapses that union into one mixed shape through SumShapes. Merged signals always get
 * power 0.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[System.Serializable()]
public class Signal
{

    /// <summary>
    /// Maps each shape except INVALID to a display colour, so looking up INVALID finds no entry.
    /// </summary>
    public static Dictionary<SignalShape, Color> shapeToColor = new Dictionary<SignalShape, Color>()
    {
        {SignalShape.RED, Color.red},
        {SignalShape.YELLOW, Color.yellow},
        {SignalShape.BLUE, Color.blue},
        {SignalShape.ORANGE, new Color(1, 0.65f, 0)},
        {SignalShape.GREEN, Color.green},
        {SignalShape.PURPLE, Color.magenta},
        {SignalShape.WHITE, Color.white},
        {SignalShape.BLACK, Color.black},
    };

    public float frequency;
    public SignalShape[] shape;
    public float power;

    public Signal(SignalShape shape, float frequency = 0, float power = 0)
    {
        this.shape = new[] { shape };
        this.frequency = frequency;
        this.power = power;
    }

    public Signal(SignalShape[] shapes, float frequency = 0, float power = 0)
    {
        // The array is stored as given, so later changes to it show in this signal.
        this.shape = shapes;
        this.frequency = frequency;
        this.power = power;
    }

    public float Frequency
    {
        get
        {
            return frequency;
        }
    }

    public SignalShape[] Shape
    {
        get
        {
            return shape;
        }
    }

    public float Power
    {
        get
        {
            return power;
        }
    }

    public static Signal ComposeSignal(params Signal[] signals)
    {
        if (signals.Length > 0)
        {
            // This is a float average: for example, frequencies 2 and 4 give 3.
            var freq = signals.Sum(sig => sig.Frequency) / signals.Length;

            // Builds a union in first-seen order without duplicates: [RED] and [BLUE, RED] give
            // [RED, BLUE]. With a single input, Aggregate returns that input's own array
            // unchanged.
            var shape = signals.Select(sig => sig.Shape).Aggregate((acc, sig) => acc.Concat(sig).Distinct().ToArray());
            return new Signal(shape, freq);
        }
        else
        {
            return new Signal(SignalShape.INVALID);
        }
    }

    public Signal ComposeSignal(Signal other)
    {
        return ComposeSignal(new[] { this, other });
    }

    public static SignalShape SumShapes(SignalShape[] shapes)
    {
        // Each match needs the exact length. [RED, YELLOW] gives ORANGE and [RED, YELLOW, BLUE]
        // gives WHITE, while a single shape or any other mix gives INVALID.
        if ((shapes.Length == 3) && shapes.Contains(SignalShape.RED) && shapes.Contains(SignalShape.YELLOW) &&
                    shapes.Contains(SignalShape.BLUE))
        {
            return SignalShape.WHITE;
        }

        if (shapes.Length == 3 && shapes.Contains(SignalShape.ORANGE) && shapes.Contains(SignalShape.GREEN) &&
                 shapes.Contains(SignalShape.PURPLE))
        {
            return SignalShape.BLACK;
        }

        if (shapes.Length == 2 && shapes.Contains(SignalShape.RED) && shapes.Contains(SignalShape.YELLOW))
        {
            return SignalShape.ORANGE;
        }

        if (shapes.Length == 2 && shapes.Contains(SignalShape.BLUE) && shapes.Contains(SignalShape.YELLOW))
        {
            return SignalShape.GREEN;
        }

        if (shapes.Length == 2 && shapes.Contains(SignalShape.RED) && shapes.Contains(SignalShape.BLUE))
        {
            return SignalShape.PURPLE;
        }

        return  SignalShape.INVALID;
    }

    static public Signal SumSignal(params Signal[] signals)
    {

        if (signals.Length > 0)
        {
            var freq = signals.Sum(sig => sig.Frequency) / signals.Length;

            // Distinct runs before SumShapes, so inputs RED, RED and YELLOW reduce to [RED,
            // YELLOW] and sum to ORANGE.
            var shape = signals.Select(sig => sig.Shape).Aggregate((acc, sig) => acc.Concat(sig).Distinct().ToArray());
            return new Signal(SumShapes(shape), freq); 
        }
        else
        {
            return new Signal(SignalShape.INVALID);
        }
    }

    public Signal SumSignal(Signal other)
    {
        return SumSignal(new[] { this, other });
    }

}
