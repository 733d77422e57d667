/*
 * Fills a set with the plots of a hexagon of a given size around a center plot. Size n spans 2n-1
 * plots on the center row and one plot fewer on each row above and below, for n-1 rows each way.
 * Rows at an odd distance move right by one when the center row is odd, following the map's
 * staggered rows. Columns wrap when bWorldWrap is set, while rows past the top or bottom edge are
 * dropped.
 */
using System.ComponentModel;
using System.Drawing;

namespace WorldBuilderEngine
{
    [Description("Everyone loves hexes!")]
    [DisplayName("Hex")]
    public class HexBrush : IMapBrush
    {
        private uint m_uiBrushSize = 1;

        public HexBrush()
        {
        }

        public virtual uint Size
        {
            get
            {
                return m_uiBrushSize;
            }
            set
            {
                m_uiBrushSize = value;
            }
        }

        public virtual uint DefaultSize
        {
            get
            {
                return 1u;
            }
        }

        public virtual void GetPlots(MapSize kMapSize, MapLocation kCenter, bool bWorldWrap, PlotSet pmPlots)
        {
            uint uiWidth = kMapSize.Width;
            uint uiHeight = kMapSize.Height;

            // Center row.
            if (kCenter.Y < uiHeight)
            {
                if (kCenter.X < uiWidth)
                {
                    pmPlots.Add(kCenter);
                }

                // Size 0 and size 1 both give the center alone, since this loop and the row loop
                // start from 1.
                for (uint uiOffset = 1u; uiOffset < m_uiBrushSize; uiOffset++)
                {
                    // At X 0 the subtraction wraps to a huge unsigned value and fails the width
                    // test; adding the width brings it back, so offset 1 on a map 10 wide gives
                    // column 9.
                    uint uiLeft = kCenter.X - uiOffset;
                    if (uiLeft < uiWidth)
                    {
                        pmPlots.Add(new MapLocation(uiLeft, kCenter.Y));
                    }
                    else if (bWorldWrap)
                    {
                        pmPlots.Add(new MapLocation(uiLeft + uiWidth, kCenter.Y));
                    }

                    uint uiRight = kCenter.X + uiOffset;
                    if (uiRight < uiWidth)
                    {
                        pmPlots.Add(new MapLocation(uiRight, kCenter.Y));
                    }
                    else if (bWorldWrap)
                    {
                        pmPlots.Add(new MapLocation(uiRight - uiWidth, kCenter.Y));
                    }
                }
            }

            // Rows above and below, shrinking by one plot per row.
            int iOddRow = (int)kCenter.Y & 1;
            for (uint uiRow = 1u; uiRow < m_uiBrushSize; uiRow++)
            {
                // Row r holds 2n-1-r plots: for n 3, rows 1 and 2 hold 4 and 3.
                uint uiRowLength = m_uiBrushSize * 2u - 2u - uiRow + 1u;
                int iStart = -(int)(uiRowLength >> 1);
                bool bShifted = (uiRow & 1u) == 1u;

                for (uint uiStep = 0u; uiStep < uiRowLength; uiStep++)
                {
                    int iX = (int)kCenter.X + iStart + (int)uiStep;
                    if (bShifted)
                    {
                        // With n 2 at (5, 4), row 1 spans columns 4 and 5; from the odd row (5,
                        // 3), the shift gives 5 and 6.
                        iX = iOddRow + iX;
                    }

                    if (iX < 0)
                    {
                        if (!bWorldWrap)
                        {
                            continue;
                        }
                        iX = (int)uiWidth + iX;
                    }
                    else if (iX >= (int)uiWidth)
                    {
                        if (!bWorldWrap)
                        {
                            continue;
                        }
                        iX = iX - (int)uiWidth;
                    }

                    // Above the top edge the subtraction wraps past uiHeight and the plot is
                    // dropped, so rows never wrap.
                    uint uiAbove = kCenter.Y - uiRow;
                    if (uiAbove < uiHeight)
                    {
                        pmPlots.Add(new MapLocation((uint)iX, uiAbove));
                    }

                    uint uiBelow = uiRow + kCenter.Y;
                    if (uiBelow < uiHeight)
                    {
                        pmPlots.Add(new MapLocation((uint)iX, uiBelow));
                    }
                }
            }
        }

        public virtual IMapBrush.SizeDescriptor[] GetDefaultSizes()
        {
            IMapBrush.SizeDescriptor[] akSizes = new IMapBrush.SizeDescriptor[6];
            akSizes[0].Name = "Tiny";
            akSizes[0].Size = 1u;
            akSizes[1].Name = "Small";
            akSizes[1].Size = 2u;
            akSizes[2].Name = "Medium";
            akSizes[2].Size = 3u;
            akSizes[3].Name = "Large";
            akSizes[3].Size = 4u;
            akSizes[4].Name = "Huge";
            akSizes[4].Size = 7u;
            akSizes[5].Name = "Continental";
            // Size 21 spans 41 plots on its center row.
            akSizes[5].Size = 21u;
            return akSizes;
        }
    }
}
