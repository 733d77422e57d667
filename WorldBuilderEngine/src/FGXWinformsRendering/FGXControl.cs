/*	====================================================
	CLASSNAME:	FGXControl
	====================================================
	PURPOSE:
	The FGXControl class provides a user control that associates itself with a native FGX render context.
	In particular, the control will invoke RenderContent from its OnPaintBackground override.
	====================================================
*/

using System;

using System.Windows.Forms;
using FGXWinformsRendering;

namespace FGXWinformsRendering
{
	public abstract class FGXControl : System.Windows.Forms.UserControl
	{
		#region Constructors and destructors

		protected FGXControl()
		{
			// A handle is taken before any window exists; OnPaintBackground creates the window if
			// this handle fails its check.
			m_hRenderWindow = Module1.FGX_GetRenderWindowHandle();
	
			// If setup throws, the finally block disposes the base control so a half-built control
			// is not left behind.
			bool fCleanup = true;	//	Default to true, flag is reset upon success

			try
			{
				this.BackColor = System.Drawing.Color.Black;
				this.Resize += new System.EventHandler(this.OnResize);
				this.MinimumSize = new System.Drawing.Size(32, 32);

				m_pmRedrawTimer = new System.Windows.Forms.Timer();
				// A 1 ms timer invalidates constantly, giving a continuous repaint loop on the UI
				// thread.
				m_pmRedrawTimer.Interval = 1;

				m_pmRedrawTimer.Tick += new System.EventHandler(this.OnForceRedraw);

				m_pmRedrawTimer.Enabled = true;

				fCleanup = false;
			}
			finally
			{
				if(fCleanup)
					base.Dispose(true);
			}
		}

		#endregion

		#region Abstract methods

		protected abstract void RenderContent();

		#endregion

		#region Private methods

		private void DestructorCode()
		{
			m_pmRedrawTimer.Dispose();
			this.FinalizerCode();
		}

		private void FinalizerCode()
		{
			Module1.FGX_DestroyRenderWindow(m_hRenderWindow);
		}

		#endregion

		#region Overrides

		protected override unsafe void OnPaintBackground(PaintEventArgs e)
		{
			if(Module1.FGX_IsInitialized())
			{
				// The native window needs the control's Handle, so it is created lazily on first
				// paint after the renderer is initialized.
				if(!Module1.FGX_CheckRenderWindow(m_hRenderWindow))
					m_hRenderWindow = Module1.FGX_CreateRenderWindow((HWND__*)this.Handle.ToPointer());

				// The window is made current before content is rendered, so RenderContent draws
				// into this control's window.
				Module1.FGX_MakeCurrent(m_hRenderWindow);

				this.RenderContent();
			}
			else

				base.OnPaintBackground(e);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Both dispose paths destroy the native window, and base disposal always runs even
				// if that throws.
				try
				{this.DestructorCode();}
				finally
				{base.Dispose(true);}

				return;
			}

			try
			{this.FinalizerCode();}
			finally
			{base.Dispose(false);}
		}

		private void OnForceRedraw(System.Object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		private void OnResize(System.Object sender, System.EventArgs e)
		{
			Module1.FGX_ResizeRenderWindow(m_hRenderWindow);
		}

		#endregion

		#region Private data members

		uint m_hRenderWindow;
		System.Windows.Forms.Timer m_pmRedrawTimer;

		#endregion
	}
}
