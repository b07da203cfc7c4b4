/*
 * A tree node that keeps a name, a display name, a parent link, a children list, a byte array and
 * a node kind that defaults to 1. AddChild adds single nodes and AddGroup adds arrays of node
 * arrays, so the children list holds entries of both types.
 */
namespace App.Charting.Expressions
{
    class FormulaNode 
    {
        static FormulaNode()
        {
            // Set once, when the class is first used, from atbh(272222).
            sharedText = Config2.FeatureFlags.atbh(272222);
        }
        internal FormulaNode()
        {
            this.nodeKind = (vk.NodeKind) 1;
        }
        internal FormulaNode(Runtime2.Workbook2 workbook)
        {
            this.nodeKind = (vk.NodeKind)1;
            this.workbook = workbook;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsSpecial() 
        {
            if (this.data != null) 
            {
                return (this.data[0] == 22);
            }
            return false;
        }
        /// <summary>
        /// Creates the list on first use and links the child back to this node, replacing any
        /// earlier parent.
        /// </summary>
        internal void AddChild(FormulaNode child) 
        {
            if (this.children == null) this.children = new System.Collections.ArrayList();
            this.children.Add(child);
            child.parent = this;
        }
        /// <summary>
        /// The whole jagged array goes in as a single entry and its nodes get no parent link. Code
        /// that walks the children must therefore handle both entry types.
        /// </summary>
        internal void AddGroup(FormulaNode[][] group) 
        {
            if (this.children == null) this.children = new System.Collections.ArrayList();
            this.children.Add(group);
        }
        private static string sharedText;
        private Runtime2.Workbook2 workbook;
        private string name;
        internal string displayName;
        private FormulaNode parent;
        private System.Collections.ArrayList children;
        private byte[] data;
        private vk.NodeKind nodeKind;
        internal int index;
        [System.Runtime.CompilerServices.SpecialName]
        internal string GetName() 
        {
            return this.name;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetName(string name) 
        {
            this.name = name;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaNode GetParent() 
        {
            return this.parent;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetParent(FormulaNode parent) 
        {
            this.parent = parent;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal System.Collections.ArrayList GetChildren() 
        {
            return this.children;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetChildren(System.Collections.ArrayList children) 
        {
            this.children = children;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal byte[] GetData() 
        {
            return this.data;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetData(byte[] data) 
        {
            this.data = data;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal vk.NodeKind GetNodeKind() 
        {
            return this.nodeKind;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetNodeKind(vk.NodeKind nodeKind) 
        {
            this.nodeKind = nodeKind;
        }
    }
}
