/*
 * Returns a new, empty read-only string collection on each call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class BaseReadOnlyCollection
{
    public static ReadOnlyCollection<string> Collection()
    {
        return new ReadOnlyCollection<string>(new List<string>());
    }
}
