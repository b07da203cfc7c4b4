namespace mi
{
    /// <summary>
    /// One guide formula of a preset shape: an operation word and three operands. The low byte
    /// of the operation word selects the operation; bits 13, 14 and 15 mark the operands that are
    /// references (adjust values, other guides, the shape size) rather than literals.
    /// </summary>
    internal class PathCommand
    {
        /// <summary>The operation word.</summary>
        internal int ihd;

        /// <summary>The first operand.</summary>
        internal int ihe;

        /// <summary>The second operand.</summary>
        internal int ihf;

        /// <summary>The third operand.</summary>
        internal int ihg;

        internal PathCommand(int operation, int first, int second, int third)
        {
            this.ihd = operation;
            this.ihe = first;
            this.ihf = second;
            this.ihg = third;
        }
    }
}
