/*
 * Pairs a message value with a next-tip flag in one mutable struct; a default instance has the
 * flag false and Result at its default.
 */
namespace ElviLor.Infrastructure.Enums
{
    public struct CyneVioMessageBoxResult
    {
        private bool flagNextTip;

        public bool FlagNextTip
        {
            get
            {
                return flagNextTip;
            }
            set
            {
                flagNextTip = value;
            }
        }

        private CyneVioMessageValue result;

        public CyneVioMessageValue Result
        {
            get
            {
                return result;
            }
            set
            {
                this.result = value;
            }
        }

        /// <summary>
        /// Every field is assigned here, since a struct constructor must assign all fields before
        /// it returns.
        /// </summary>
        public CyneVioMessageBoxResult(CyneVioMessageValue value, bool flag)
        {
            flagNextTip = flag;
            result = value;
        }

    }
}
