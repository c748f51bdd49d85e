partial class ShapesDebugPanel {
    private System.ComponentModel.IContainer components;
    
    void InitializeComponent() {
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoScroll = true;
        this.Name = "PanelShapes";
        this.Size = new System.Drawing.Size(324, 307);
        this.ResumeLayout(false);
    }
}
