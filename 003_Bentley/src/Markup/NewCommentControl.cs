/*
 * Shows a read-only markup name above an editable comment box and reports comment edits to a
 * listener. The constructor builds the child controls and fills the name box. Each key or mouse
 * release in the comment box stores non-empty text and raises CommentTextChangedEvent with the
 * box's current text, and CommentText returns the last stored value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Bentley.Markup
	{
	public class NewCommentControl : System.Windows.Forms.UserControl
		{
		#region Event Handlers

    // Declare the event.
    public event CommentTextChangedEventHandler CommentTextChangedEvent;
		#endregion

		public string m_comment;
		public string CommentText { get { return m_comment; } }

		#region User Control methods

        /// <summary>
        /// Create new control assuming current (active) markup
        /// </summary>
        /// <param name="strName"></param>
    public NewCommentControl (string strName)
	    {
        this.InitializeComponent ();
        // Starting from an empty string keeps CommentText non-null before the first edit.
        m_comment = "";
        this.markupTextBox.Text = strName;
        this.commentTextBox.ScrollBars = ScrollBars.Vertical;
        }        

    /// <summary>
    /// InitializeComponent wires this handler to both KeyUp and MouseUp, so it runs after every key
    /// or mouse release.
    /// </summary>
    private void commentTextBox_MouseOrKeyUp (object sender, System.EventArgs e)
	    {
        // Clearing the box leaves m_comment at its last non-empty value, so CommentText can differ
        // from the text just sent to listeners.
        if (commentTextBox.Text.Length > 0)
            m_comment = commentTextBox.Text;
        
        CommentTextChangedEvent (this, commentTextBox.Text);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		    {
		    if (disposing)
				{
			    if (components != null) 
					{
				    components.Dispose ();
				    }
			    }
		    base.Dispose( disposing );
		    }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewCommentControl));
			this.commentLabel = new System.Windows.Forms.Label();
			this.commentTextBox = new System.Windows.Forms.TextBox();
			this.markupTextBox = new System.Windows.Forms.TextBox();
			this.markupLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// commentLabel
			// 
			resources.ApplyResources(this.commentLabel, "commentLabel");
			this.commentLabel.Name = "commentLabel";
			// 
			// commentTextBox
			// 
			this.commentTextBox.AcceptsReturn = true;
			this.commentTextBox.AcceptsTab = true;
			resources.ApplyResources(this.commentTextBox, "commentTextBox");
			this.commentTextBox.Name = "commentTextBox";
			this.commentTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.commentTextBox_MouseOrKeyUp);
			this.commentTextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.commentTextBox_MouseOrKeyUp);
			// 
			// markupTextBox
			// 
			resources.ApplyResources(this.markupTextBox, "markupTextBox");
			this.markupTextBox.Name = "markupTextBox";
			this.markupTextBox.ReadOnly = true;
			this.markupTextBox.TabStop = false;
			// 
			// markupLabel
			// 
			resources.ApplyResources(this.markupLabel, "markupLabel");
			this.markupLabel.Name = "markupLabel";
			// 
			// NewCommentControl
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.markupTextBox);
			this.Controls.Add(this.markupLabel);
			this.Controls.Add(this.commentTextBox);
			this.Controls.Add(this.commentLabel);
			this.Name = "NewCommentForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

    private System.Windows.Forms.Label commentLabel;
    private System.Windows.Forms.TextBox commentTextBox;
    private System.Windows.Forms.TextBox markupTextBox;
    private System.Windows.Forms.Label markupLabel;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
   
		} // class NewCommentControl
} // namespace
