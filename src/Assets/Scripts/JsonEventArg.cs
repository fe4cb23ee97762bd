/*
 * Event arguments that carry a SimpleJSON node to event handlers.
 */
using System;
using SimpleJSON;

public class JsonEventArg : EventArgs
{
    public JSONNode json;

    public JsonEventArg()
    {
    }

    public JsonEventArg(JSONNode json)
    {
        this.json = json;
    }
}
