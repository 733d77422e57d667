/*
 * Grants or removes one promotion on the unit at one index as an undoable command, through the
 * unit's promotion bit set. Do keeps the bit's former state and Undo writes it back.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetUnitPromotion : Command
    {
        private Map m_pmMap;
        private uint m_uiUnit;
        private uint m_uiPromotion;
        private bool m_bHasPromotion;
        private bool m_bHadPromotion;

        public SetUnitPromotion(uint uiUnit, uint uiPromotion, bool bHasPromotion)
        {
            m_uiUnit = uiUnit;
            m_uiPromotion = uiPromotion;
            m_bHasPromotion = bHasPromotion;
        }

        /// <summary>
        /// Promotions from 512 on, past the unit's bit set, are left alone, as UnitInfo reads them.
        /// </summary>
        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            // The unit index is checked against the current count and the promotion against the
            // 512 bits. If either check fails, Do changes nothing, and Undo repeats the same test.
            if (m_uiUnit < pkMap->m_uiNumUnits && m_uiPromotion < 512)
            {
                StdLib.BitSetWide* pkPromotions = &pkMap->m_akUnits[m_uiUnit].m_bitPromotions;
                // Kept before the write, so undoing a grant of a promotion the unit already had
                // leaves it granted.
                m_bHadPromotion = Module1.IsBitSetWide(pkPromotions, m_uiPromotion);
                Module1.SetBitAtLarge(pkPromotions, m_uiPromotion, m_bHasPromotion);
            }
        }

        internal override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            if (m_uiUnit < pkMap->m_uiNumUnits && m_uiPromotion < 512)
            {
                Module1.SetBitAtLarge(&pkMap->m_akUnits[m_uiUnit].m_bitPromotions, m_uiPromotion, m_bHadPromotion);
            }
        }

        protected override string GenerateDescription()
        {
            if (m_bHasPromotion)
            {
                return "Add Unit Promotion";
            }
            else
            {
                return "Remove Unit Promotion";
            }
        }
    }
}
