using System.ComponentModel;

namespace WorldBuilderEngine
{
/// <summary>
/// The default square brush
/// </summary>
[DisplayName("Square")]
[Description("Everyone loves squares!")]
public class SquareBrush : IMapBrush
{
   /// <summary>
   /// Half-width of the brush in cells: the square spans 2 * size + 1 cells per side, so size 1
   /// covers 3 x 3.
   /// </summary>
   private uint m_uiBrushSize;

   public SquareBrush()
   {
      // A new brush starts at the smallest preset size, so it covers a 3 x 3 square.
      m_uiBrushSize = 1;
   }

   public virtual uint Size
   {
      get { return m_uiBrushSize; }
      set { m_uiBrushSize = value; }
   }

   public virtual uint DefaultSize { get { return 0; } }

   /// <summary>
   /// Adds the plots of the brush square around kCenter to pmPlots.
   /// </summary>
   /// <param name="kMapSize">Size of the map.</param>
   /// <param name="kCenter">The center.</param>
   /// <param name="bWorldWrap">Whether columns past the east or west edge wrap to the other side.</param>
   /// <param name="pmPlots">The set the plots are added to.</param>
   public virtual void GetPlots(MapSize kMapSize, MapLocation kCenter, bool bWorldWrap, PlotSet pmPlots)
   {
      uint uiMapWidth  = kMapSize.Width;
      uint uiMapHeight = kMapSize.Height;
      uint uiLeft      = 0;

      uint uiCenterX = kCenter.X;
      uint uiCenterY = kCenter.Y;

      uint uiBrushSize = m_uiBrushSize;

      uint uiRight;
      // The values are unsigned, so the left edge is clamped at column 0 by a test rather than by
      // subtracting into a negative value.
      if (uiCenterX > uiBrushSize)
      {
         uiLeft = uiCenterX - uiBrushSize;
      }

      // Clamps the right edge to the last column; e.g. width 80, center 78, size 3 stops at 79.
      if (uiCenterX + uiBrushSize < uiMapWidth - 1)
      {
         uiRight = uiCenterX + uiBrushSize;
      }
      else
      {
         uiRight = uiMapWidth - 1;
      }

      uint uiBottom = 0;
      if (uiCenterY > uiBrushSize)
      {
         uiBottom = uiCenterY - uiBrushSize;
      }

      // The vertical extent is clamped at both ends and never wraps, even when bWorldWrap is set.
      uint uiY = uiBrushSize + uiCenterY;

      uint uiTop;
      if (uiY < uiMapHeight - 1)
      {
         uiTop = uiY;
      }
      else
      {
         uiTop = uiMapHeight - 1;
      }

      for (uint uiX = uiLeft; uiX <= uiRight; ++uiX)
      {
         for (uint uiY2 = uiBottom; uiY2 <= uiTop; ++uiY2)
         {
            pmPlots.Add(new MapLocation(uiX, uiY2));
         }
      }

      // Without wrap, the clamped square is the whole result.
      if (!bWorldWrap)
      {
         return;
      }

      if (uiCenterX < uiBrushSize)
      {
         uint uiMapWidth2 = uiMapWidth - 1;
         // The difference underflows as a uint, and adding the width wraps it back into range. For
         // example, width 80, center 0 and size 2 starts at column 78.
         uint uiX         = uiMapWidth + (uiCenterX - uiBrushSize);

         if (uiX <= uiMapWidth2)
         {
            for (; uiX <= uiMapWidth2; ++uiX)
            {
               for (uint uiY2 = uiBottom; uiY2 <= uiTop; ++uiY2)
               {
                  pmPlots.Add(new MapLocation(uiX, uiY2));
               }
            }
         }
      }

      // The east overflow is folded onto the low columns. For example, width 80, center 79 and
      // size 2 gives offset 81, which adds columns 0 and 1.
      uint uiWidthOffset = uiCenterX + uiBrushSize;
      if (uiWidthOffset > uiMapWidth - 1)
      {
         uint uiX = uiWidthOffset - uiMapWidth;

         for (uint x = 0; x <= uiX; x++)
         {
            for (uint uiY2 = uiBottom; uiY2 <= uiTop; uiY2++)
            {
               pmPlots.Add(new MapLocation(x, uiY2));
            }
         }
      }
   }

   /// <summary>
   /// Presets offered to the editor, smallest first; each Size is the half-width used by GetPlots.
   /// </summary>
   public virtual IMapBrush.SizeDescriptor[] GetDefaultSizes()
   {
      IMapBrush.SizeDescriptor[] kSizes = new IMapBrush.SizeDescriptor[5];

      kSizes[0].Name = "Small";
      kSizes[0].Size = 1;
      kSizes[1].Name = "Medium";
      kSizes[1].Size = 2;
      kSizes[2].Name = "Large";
      kSizes[2].Size = 3;
      kSizes[3].Name = "Huge";
      kSizes[3].Size = 4;
      kSizes[4].Name = "Continental";
      kSizes[4].Size = 6;

      return kSizes;
   }
}
}
