/*
 * Panel holding the debug button template and the container that DebugMediator fills.
 */
using UnityEngine;

public class DebugView : Panel {
    public GameObject ExampleBtnObj;
    public GameObject ButtonGroup1;

    public void Init() {
    }
}
