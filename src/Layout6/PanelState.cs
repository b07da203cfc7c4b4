/*
 * Holds one graphics object's panel settings: a direction mode that starts as Vertical, four
 * margins, spacing, padding, scale, offset and an active flag. Most members read or write one
 * field each, and CopyFrom moves the settings from another instance in one call.
 * ComputeAvailableWidth is derived from the owner's context, which HasHostFlag asks at every call.
 * Two extents are shared by all instances, set to 1024 and 256 by the static constructor and read
 * through achb and achc.
 */
using Graphics.Records;
using yg;

namespace Layout6
{
    internal class PanelState
    {
        /// <summary>
        /// Shared by every instance and read through achb.
        /// </summary>
        internal static float DefaultExtent;

        internal static float MinimumExtent;

        /// <summary>
        /// Only HasHostFlag reads it. CopyFrom leaves it unchanged, so a copy keeps its own owner.
        /// </summary>
        private GraphicsObject owner;

        private Direction mode;

        /// <summary>
        /// Neither the constructor nor CopyFrom sets it, so it keeps the enum's default value until
        /// set here or through achf.
        /// </summary>
        internal Direction AlternateMode;

        private int leftMargin;

        private int topMargin;

        private int rightMargin;

        private int bottomMargin;

        private int spacing;

        private int padding;

        private int scale;

        private int offset;

        private bool isActive;

        /// <summary>
        /// Apart from mode, every instance field keeps its type's default until set or copied: zero
        /// for the int fields and false for isActive.
        /// </summary>
        internal PanelState(GraphicsObject graphicsObject)
        {
            owner = graphicsObject;
            mode = Direction.Vertical;
        }

        /// <summary>
        /// Overwrites the current values with those of other. Owner and AlternateMode are not
        /// copied. A null argument throws a NullReferenceException on the first read.
        /// </summary>
        public void CopyFrom(PanelState other)
        {
            mode = other.mode;
            isActive = other.isActive;
            leftMargin = other.leftMargin;
            topMargin = other.topMargin;
            bottomMargin = other.bottomMargin;
            rightMargin = other.rightMargin;
            spacing = other.spacing;
            padding = other.padding;
            scale = other.scale;
            offset = other.offset;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetIsActive()
        {
            return isActive;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetIsActive(bool value)
        {
            isActive = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int ComputeAvailableWidth()
        {
            // Worked example: the result is 26 when the owner's context has no parent and 24 when
            // it has one.
            int num = 26;
            if (HasHostFlag())
            {
                num -= 2;
            }
            return num;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool HasHostFlag()
        {
            // The context is asked at each call and nothing is cached. If the owner gains or loses
            // a parent, the next ComputeAvailableWidth result changes to match.
            return owner.GetContext().HasParent();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Direction GetMode()
        {
            return mode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetMode(Direction value)
        {
            // The comparison only skips an assignment that would change nothing, so the result is
            // the same as assigning directly.
            if (mode != value)
            {
                mode = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetScale()
        {
            return scale;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetScale(int value)
        {
            scale = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetTopMargin()
        {
            return topMargin;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetTopMargin(int value)
        {
            topMargin = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetSpacing()
        {
            return spacing;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSpacing(int value)
        {
            spacing = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetLeftMargin()
        {
            return leftMargin;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetLeftMargin(int value)
        {
            leftMargin = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetOffset()
        {
            return offset;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetOffset(int value)
        {
            offset = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetRightMargin()
        {
            return rightMargin;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetRightMargin(int value)
        {
            rightMargin = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetPadding()
        {
            return padding;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPadding(int value)
        {
            padding = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetBottomMargin()
        {
            return bottomMargin;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetBottomMargin(int value)
        {
            bottomMargin = value;
        }

        // The same settings under the names the readers and writers use: achb and achc are the
        // two extents, achf the alternate mode, and the setters and getters below follow the
        // declaration order of the settings above.
        internal static float achb
        {
            get { return DefaultExtent; }
        }

        internal static float achc
        {
            get { return MinimumExtent; }
        }

        /// <summary>
        /// Reads and writes the AlternateMode field directly, so both names share one value.
        /// </summary>
        internal Direction achf
        {
            get { return AlternateMode; }
            set { AlternateMode = value; }
        }

        // The anchor of a shape inside a group or chart (xLeft, yTop, xRight, yBottom in the left,
        // top, bottom and right margins), under the names the exporters read it by.
        internal int GetScaleX() { return GetLeftMargin(); }
        internal int GetScaleY() { return GetTopMargin(); }
        /// <summary>
        /// GetTop returns the left margin and GetLeft the top margin, the same values as GetScaleX
        /// and GetScaleY.
        /// </summary>
        internal int GetTop() { return GetLeftMargin(); }
        internal int GetLeft() { return GetTopMargin(); }
        /// <summary>
        /// GetRight reads the bottom margin and GetBottom the right margin.
        /// </summary>
        internal int GetRight() { return GetBottomMargin(); }
        internal int GetBottom() { return GetRightMargin(); }

        /// <summary>
        /// Runs once, before the type is first used, so achb and achc return 1024 and 256 unless
        /// the public fields are changed later.
        /// </summary>
        static PanelState()
        {
            DefaultExtent = 1024f;
            MinimumExtent = 256f;
        }
    }
}
