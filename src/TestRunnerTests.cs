/*
 * MonoBehaviour with empty Start and Update methods, so attaching it to a GameObject has no effect
 * at runtime.
 */
using NUnit.Framework;
using NUnit.Framework.Internal;
using NUnit.Framework.Interfaces;
using UnityEngine.TestTools;
using strange.extensions.injector.api;
using Test;
using UnityEngine;

public class TestRunnerTests : MonoBehaviour
{
    private void Start()
    {
    }


    // Update is called once per frame
    private void Update()
    {
    }
}
