/*
 * Stores a node's mode and its list of children; the child getter returns the same ArrayList
 * reference that was set, so edits to that list show through this object.
 */
using System.Collections;

namespace App.Nodes
{
    class NodeState
    {
        private bif.NodeMode mode;

        private ArrayList children;

        internal bif.NodeMode GetMode()
        {
            return mode;
        }

        internal void SetMode(bif.NodeMode value)
        {
            mode = value;
        }

        internal ArrayList GetChildren()
        {
            return children;
        }

        internal void SetChildren(ArrayList value)
        {
            children = value;
        }
    }
}
