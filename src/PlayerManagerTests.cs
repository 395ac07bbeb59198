/*
 * An empty class whose only member is a parameterless constructor that does nothing.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using UnityEngine;
using LitJson;

public class PlayerManagerTests
{

    public PlayerManagerTests()
    {
    }
}
