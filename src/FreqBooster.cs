/*
 * Its Process, Start and Update are empty, so it sets no signal.
 */
using UnityEngine;

public class FreqBooster : BaseSignalMachine
{
    public override void Process()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
