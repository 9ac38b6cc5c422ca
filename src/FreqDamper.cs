/*
 * Its Process, Start and Update are empty, so it sets no signal.
 */
using UnityEngine;

public class FreqDamper : BaseSignalMachine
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
