/*
 * Base for raw definition rows, with one LitJson JsonData field.
 */
using LitJson;
using Mmo;
using UnityEngine;

public class RawDefBased
{
    public JsonData __SourceData__;
}
