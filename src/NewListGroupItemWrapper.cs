/*
 * Wraps a list of NewGroupItem in a serializable class with one field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewListGroupItemWrapper
{
    public List<NewGroupItem> myList;
}
