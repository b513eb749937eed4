/*
 * Common payload fields; Tick records UTC ticks at the moment each instance is created.
 */
using System;

[Serializable]
public class BaseProtocol
{
    public string Version = "0.0.1";
    public bool Valid;
    public long Tick = DateTime.UtcNow.Ticks;
}
