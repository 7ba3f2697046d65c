/*
 * Lets a reference type act as a list node by getting and setting its next node.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Utility
{
    public interface LinkedListNode<T> where T : class
    {
        T   getNext();
        void setNext(T node);
    }
}
