/*
 * Lets the user pick one of the terrain's wall textures from a scrolling grid of 128-pixel
 * thumbnails and reports the choice in IndexTexture, which stays -1 if the window is closed
 * without a click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElriRen
  {
  public class TextureView : Form
    {
    private IContainer components;
    private FlowLayoutPanel flowPicture;
    public int IndexTexture = -1;
    protected override void Dispose(bool disposing)
      {
      if (disposing && (components != null))
        {
        components.Dispose();
        }
      base.Dispose(disposing);
      }

    private TerrainControl terrain;
    private void InitializeComponent()
      {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextureView));
      this.flowPicture = new System.Windows.Forms.FlowLayoutPanel();
      this.SuspendLayout();
      // 
      // flowPicture
      // 
      this.flowPicture.AutoScroll = true;
      this.flowPicture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowPicture.Location = new System.Drawing.Point(0, 0);
      this.flowPicture.Name = "flowPicture";
      this.flowPicture.Size = new System.Drawing.Size(565, 474);
      this.flowPicture.TabIndex = 0;
      // 
      // TextureView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(565, 474);
      this.Controls.Add(this.flowPicture);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "TextureView";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "TextureView";
      this.Load += new System.EventHandler(this.TextureView_Load);
      this.ResumeLayout(false);

      }
    public TextureView(TerrainControl pTerrain)
      {
      terrain = pTerrain;
      InitializeComponent();
      }


    private void TextureView_Load(object sender, EventArgs e)
      {
      // GetTexture(0) is called first when wallImage is null, before its Count is read below.
      if (terrain.wallImage == null)
        {
        terrain.GetTexture(0);
        }
      for (int i = 0; i < terrain.wallImage.Count; i++)
        {
        PictureBox pic = new PictureBox();
        pic.BorderStyle = BorderStyle.FixedSingle;
        pic.Name = "pbTexture";
        pic.Size = new System.Drawing.Size(128, 128);
        pic.SizeMode = PictureBoxSizeMode.StretchImage;
        pic.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbTexture_Click);
        pic.Image = terrain.GetTexture(i);
        // The tag keeps the texture index, which pbTexture_Click reads back into IndexTexture
        // before closing the form.
        pic.Tag = i;
        this.flowPicture.Controls.Add(pic);

        }

      }
    private void pbTexture_Click(object sender, EventArgs e)
      {
      IndexTexture = Convert.ToInt32((sender as PictureBox).Tag);
      this.Close();

      }
    }
  }
