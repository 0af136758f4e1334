using System;
using System.Collections.Generic;
using SMath;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Symbolic;
using SMath.Math.Numeric;

public static class Extensions
{
    public static void PushRange<T>(this Stack<T> stack, IList<T> collection)
    {
        // Pushing in reverse leaves collection[0] on top, so a later PopRange returns items in
        // their original order.
        for (int i = collection.Count - 1; i > -1; i--)
        {
            stack.Push(collection[i]);
        }
    }


    /// <summary>
    /// Pops up to amount items, top first; stops early on an empty stack, so the list can be
    /// shorter. A negative amount throws from the List capacity constructor.
    /// </summary>
    public static List<T> PopRange<T>(this Stack<T> stack, int amount)
    {
        List<T> list = new List<T>(amount);
        while (amount-- > 0 && stack.Count > 0)
        {
            list.Add(stack.Pop());
        }
        return list;
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The C# compiler needs this attribute to emit extension methods on .NET Framework 2.0, which
    /// lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExtensionAttribute : Attribute
    {
        public ExtensionAttribute()
        {
        }
    }
}
