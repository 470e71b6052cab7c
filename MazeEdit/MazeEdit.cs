/*
 * Editor window that keeps one DefMaze in memory, edits it from the settings panel and from
 * keyboard actions, and asks TerrainControl to rebuild whichever layer of the 3D view changed.
 * ShowMaze and UpdateCurrentPositionFromTerrain fill the panel fields from defMaze under the
 * refreshing flag, while user edits flow the other way through the fields' event handlers. Cell
 * edits act on every cursor in listSelectNode and end with one rebuild call on the view, such as
 * CreateBuildMaze, CreateGoodies or CreateShortcut. New builds a fresh DefMaze, while Open and
 * Save go through the view's LoadXML and SaveXML, and both New and Open refresh the whole panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace ElriRen
{
    /// <summary>
    /// Main window of the editor: the 3D view (TerrainControl) on the left, the maze, cell,
    /// shortcut, actor and view settings on the right.
    /// </summary>
    public class MazeEdit : Form
    {
        /// <summary>
        /// One selected cell, given as i, j, k indexes into defMaze.Nodes.
        /// </summary>
        public class Curseur
        {
            public int i;
            public int j;
            public int k;

            public Curseur(int pi, int pj, int pk)
            {
                i = pi;
                j = pj;
                k = pk;
            }
        }

        /// <summary>
        /// Null until OnLoad calls NewMaze; the field handlers and cell actions all expect it to be
        /// set.
        /// </summary>
        public DefMaze defMaze = null;
        /// <summary>
        /// The cells Enter, Delete, G and N act on; it always holds the current cell.
        /// </summary>
        public List<Curseur> listSelectNode = new List<Curseur>();
        public TerrainControl terrain;

        // What Enter and G put on the cells: wall texture (picked in TextureView), side faces,
        // goodie type.
        public int indexTexture = 0;
        /// <summary>
        /// One slot per Axis value in 0..5 order, matching the six Face combos; each node gets its
        /// own copy.
        /// </summary>
        public typeFace[] faces = { typeFace.None, typeFace.None, typeFace.None, typeFace.None, typeFace.None, typeFace.None };
        public typeGoodies goodiesType = typeGoodies.Dot;

        CheckBox chkSky, chkWall, chkPath, chkLimit, chkActor, chkGoodies, chkShortcut;
        /// <summary>
        /// Read-only views of the View checkboxes, so callers see the box state without touching
        /// the controls.
        /// </summary>
        public bool drawSky { get { return chkSky.Checked; } }
        public bool drawWall { get { return chkWall.Checked; } }
        public bool drawPath { get { return chkPath.Checked; } }
        public bool drawLimit { get { return chkLimit.Checked; } }
        public bool drawActor { get { return chkActor.Checked; } }
        public bool drawGoodies { get { return chkGoodies.Checked; } }
        public bool drawShotcut { get { return chkShortcut.Checked; } }

        FlowLayoutPanel panel;
        TextBox txtTitle, txtShortName, txtShortGoto;
        ComboBox comboSky, comboTrack, comboShortDir, comboActorDir;
        CheckBox chkActorToStart, chkRestaureGoodies;
        NumericUpDown numI, numJ, numK, numShortIndex, numType, numVitesse, numDelay, numSearch, numZoom;
        ListBox listActors;
        Button btnTexture;
        string fileName = null;
        // Set while the fields are filled from defMaze, so their change events do not write back.
        bool refreshing = false;

        public MazeEdit()
        {
            Text = "MazeEdit";
            ClientSize = new Size(1240, 900);

            terrain = new TerrainControl();
            terrain.Dock = DockStyle.Fill;
            // Hovering gives the view keyboard focus, so it receives key presses without a click;
            // m_MouseIn tracks whether the pointer is over it.
            terrain.MouseEnter += delegate { terrain.m_MouseIn = true; terrain.Focus(); };
            terrain.MouseLeave += delegate { terrain.m_MouseIn = false; };

            panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Right;
            panel.Width = 290;
            panel.AutoScroll = true;

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("New...", null, delegate { NewDialog(); });
            // Open and Save both go through FileDialog, which applies the .b3d filter and the
            // current file name.
            file.DropDownItems.Add("Open...", null, delegate { FileDialog(new OpenFileDialog(), OpenMaze); });
            file.DropDownItems.Add("Save...", null, delegate { FileDialog(new SaveFileDialog(), SaveMaze); });
            menu.Items.Add(file);
            MainMenuStrip = menu;

            // Docking goes from the last control added to the first: menu, panel, then the view.
            Controls.Add(terrain);
            Controls.Add(panel);
            Controls.Add(menu);

            Section("Maze");
            txtTitle = Add("Title", new TextBox());
            // Field handlers write straight into defMaze; the refreshing check drops the events
            // raised while ShowMaze fills the fields.
            txtTitle.TextChanged += delegate { if (!refreshing) defMaze.Title = txtTitle.Text; };
            comboSky = Add("Sky", Combo());
            comboSky.SelectedIndexChanged += delegate
            {
                if (!refreshing)
                {
                    // Changing the sky rebuilds it in the view at once, while title, music and the
                    // two flags only change data.
                    defMaze.skyBoxName = (string)comboSky.SelectedItem;
                    terrain.CreateSky();
                }
            };
            comboTrack = Add("Music", Combo());
            comboTrack.SelectedIndexChanged += delegate { if (!refreshing) defMaze.mp3TrackName = (string)comboTrack.SelectedItem; };
            chkActorToStart = Add(null, Check("Actors back to start", false));
            chkActorToStart.CheckedChanged += delegate { if (!refreshing) defMaze.setActorToStart = chkActorToStart.Checked; };
            chkRestaureGoodies = Add(null, Check("Restore goodies", false));
            chkRestaureGoodies.CheckedChanged += delegate { if (!refreshing) defMaze.restaureGoodies = chkRestaureGoodies.Checked; };

            Section("Cell");
            numI = Add("I", Number(0, 0, 0));
            numJ = Add("J", Number(0, 0, 0));
            numK = Add("K", Number(0, 0, 0));
            // Editing any of I, J or K moves the cursor there and drops the rest of the selection,
            // since control is false.
            EventHandler moved = delegate
            {
                if (!refreshing)
                {
                    UpdateCurrentPositionFromTerrain((int)numI.Value, (int)numJ.Value, (int)numK.Value, false);
                }
            };
            numI.ValueChanged += moved;
            numJ.ValueChanged += moved;
            numK.ValueChanged += moved;
            // Only a non-negative IndexTexture from the dialog replaces the current texture and
            // its button label.
            btnTexture = Add("Wall", Button("Texture 0", delegate
            {
                TextureView view = new TextureView(terrain);
                view.ShowDialog(this);
                if (view.IndexTexture >= 0)
                {
                    indexTexture = view.IndexTexture;
                    btnTexture.Text = "Texture " + indexTexture;
                }
            }));
            // Six combos, one per Axis cast from 0..5. The loop variable n is shared by every
            // handler, so it is copied into face to let each handler write its own slot of faces.
            for (int n = 0; n < 6; n++)
            {
                int face = n;
                ComboBox combo = Add("Face " + (Axis)n, Combo(Enum.GetValues(typeof(typeFace))));
                combo.SelectedItem = faces[n];
                combo.SelectedIndexChanged += delegate { faces[face] = (typeFace)combo.SelectedItem; };
            }
            ComboBox comboGoodies = Add("Goodie", Combo(Enum.GetValues(typeof(typeGoodies))));
            comboGoodies.SelectedItem = goodiesType;
            comboGoodies.SelectedIndexChanged += delegate { goodiesType = (typeGoodies)comboGoodies.SelectedItem; };
            // Always passes type 0, which is cast to typeGoodies for the cells this call creates.
            Add(null, Button("Create / modify (Enter)", delegate { CreateOrModifyNode(0); }));
            Add(null, Button("Delete (Del)", delegate { DeleteCurrentNode(); }));
            Add(null, Button("Put goodie (G)", delegate { CreateGoodies(); }));
            Add(null, Button("Clear goodie (N)", delegate { DeleteGoodies(); }));

            Section("Shortcut");
            numShortIndex = Add("Index", Number(0, 99, 0));
            txtShortName = Add("Name", new TextBox());
            txtShortGoto = Add("Goto", new TextBox());
            comboShortDir = Add("Direction", Combo(Axes()));
            comboShortDir.SelectedIndex = 0;
            Add(null, Button("Set shortcut", delegate
            {
                // Built from the shortcut fields and put on the current cell only, not on the rest
                // of the selection.
                SetShortcut(new Shortcut((int)numShortIndex.Value, (Axis)comboShortDir.SelectedItem, txtShortName.Text, txtShortGoto.Text));
            }));
            Add(null, Button("Remove shortcut", delegate { SetShortcut(null); }));

            Section("Actors");
            listActors = Add(null, new ListBox());
            listActors.Height = 90;
            // Range 0 to 3, the actor types AddActor takes.
            numType = Add("Type", Number(0, 3, 0));
            comboActorDir = Add("Direction", Combo(Axes()));
            comboActorDir.SelectedIndex = 0;
            // One decimal place, stepped by 0.1 (see Number).
            numVitesse = Add("Vitesse", Number(0, 10, 1, 1));
            numDelay = Add("Delay", Number(0, 100, 0, 1));
            numSearch = Add("SearchDelay", Number(0, 100, 0, 1));
            Add(null, Button("Add actor", delegate
            {
                AddActor((int)numType.Value, (Axis)comboActorDir.SelectedItem, (float)numVitesse.Value, (float)numDelay.Value, (float)numSearch.Value);
            }));
            Add(null, Button("Remove actor", delegate
            {
                // Nothing happens when no actor is selected. The list index matches
                // defMaze.Acteurs because ShowActors fills the list in the same order.
                if (listActors.SelectedIndex >= 0)
                {
                    RemoveActor(listActors.SelectedIndex);
                }
            }));

            Section("View");
            chkSky = Check("Sky", true);
            chkWall = Check("Walls", true);
            chkPath = Check("Path", false);
            chkLimit = Check("Limits", true);
            chkActor = Check("Actors", true);
            chkGoodies = Check("Goodies", true);
            chkShortcut = Check("Shortcuts", true);
            // The view checkboxes go straight into the panel without captions.
            panel.Controls.AddRange(new Control[] { chkSky, chkWall, chkPath, chkLimit, chkActor, chkGoodies, chkShortcut });
            numZoom = Add("Zoom", Number(-100, 100, 0));
            // Whole steps from -100 to 100; the handler is skipped while ShowZoom writes the
            // view's own zoom back.
            numZoom.ValueChanged += delegate { if (!refreshing) terrain.SetZoom((float)numZoom.Value); };
            Add(null, Button("Reset view", delegate
            {
                // After a reset, the view's zoom is read back so the field matches it.
                terrain.InitPosition();
                ShowZoom();
            }));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The view's Initialize has run by now and found the sky names and music tracks.
            comboSky.Items.AddRange(terrain.listSkyBox.ToArray());
            comboTrack.Items.AddRange(terrain.listTrack.ToArray());
            ShowZoom();
            // Starts with an empty 10 by 10 by 10 maze of cell size 1.
            NewMaze("Maze", 10, 1);
        }

        public void NewMaze(string name, int dimension, float sizeCell)
        {
            defMaze = new DefMaze();
            defMaze.Name = name;
            defMaze.Dimension = dimension;
            defMaze.SizeCell = sizeCell;
            // Dimension places on each axis, all null, meaning no cell yet: a dimension of 10
            // gives 1000 places.
            defMaze.Nodes = new DefNode[dimension, dimension, dimension];
            defMaze.Acteurs = new List<Acteur>();
            // Nothing to build yet: what the view holds from the previous maze is dropped.
            terrain.buildMaze = null;
            terrain.skyBox = null;
            terrain.listGoodies.Clear();
            terrain.listShortcut.Clear();
            // The actor and limit views are rebuilt for the new maze.
            terrain.CreateActors();
            terrain.BuildLimiteMaze();
            // Cleared so the next file dialog opens with no name filled in.
            fileName = null;
            ShowMaze();
        }

        public void OpenMaze(string filename)
        {
            // ShowMaze reads defMaze afterwards, so the panel shows whatever maze LoadXML leaves
            // there.
            terrain.LoadXML(filename);
            terrain.CreateSky();
            terrain.CreateActors();
            fileName = filename;
            ShowMaze();
        }

        public void SaveMaze(string filename)
        {
            terrain.SaveXML(filename);
            fileName = filename;
        }

        /// <summary>
        /// control true adds the cell to the selection, and false makes it the only selected cell;
        /// either way it becomes the current cell.
        /// </summary>
        public void UpdateCurrentPositionFromTerrain(int i, int j, int k, bool control)
        {
            defMaze.CurrentI = i;
            defMaze.CurrentJ = j;
            defMaze.CurrentK = k;
            if (!control)
            {
                listSelectNode.Clear();
            }
            listSelectNode.Add(new Curseur(i, j, k));

            // Fields are filled under refreshing, so setting numI to numK does not re-enter this
            // method through the moved handler.
            refreshing = true;
            // i, j and k must lie in 0..Dimension-1, because the NumericUpDown fields throw on
            // values outside their range.
            numI.Value = i;
            numJ.Value = j;
            numK.Value = k;
            DefNode node = defMaze.Nodes[i, j, k];
            // Shortcut fields load only when the cell has a shortcut; otherwise they keep their
            // previous contents for the next Set shortcut.
            if (node != null && node.shortcut != null)
            {
                numShortIndex.Value = node.shortcut.Index;
                txtShortName.Text = node.shortcut.Name;
                txtShortGoto.Text = node.shortcut.Goto;
                comboShortDir.SelectedItem = node.shortcut.Direction;
            }
            refreshing = false;
        }

        /// <summary>
        /// Makes a cell (all walls, goodie type) on each selected place that has none, gives every
        /// selected cell the chosen wall texture and faces, then rebuilds the maze.
        /// </summary>
        public void CreateOrModifyNode(int type)
        {
            foreach (Curseur c in listSelectNode)
            {
                DefNode node = defMaze.Nodes[c.i, c.j, c.k];
                if (node == null)
                {
                    // A new cell is added to both Nodes and ListNode, and DeleteCurrentNode
                    // removes it from both, which keeps the two in step.
                    node = new DefNode(c.i, c.j, c.k, defMaze.SizeCell, (typeGoodies)type);
                    defMaze.Nodes[c.i, c.j, c.k] = node;
                    defMaze.ListNode.Add(node);
                }
                node.IndexTexture = indexTexture;
                // Cloned so later changes to the Face combos do not reach cells already made.
                node.Face = (typeFace[])faces.Clone();
            }
            // The maze view is rebuilt once after the whole selection, not once per cell.
            terrain.CreateBuildMaze(true, true);
        }

        public void DeleteCurrentNode()
        {
            foreach (Curseur c in listSelectNode)
            {
                DefNode node = defMaze.Nodes[c.i, c.j, c.k];
                if (node != null)
                {
                    // Removed from both structures; places without a cell are skipped.
                    defMaze.ListNode.Remove(node);
                    defMaze.Nodes[c.i, c.j, c.k] = null;
                }
            }
            terrain.CreateBuildMaze(true, true);
        }

        public void CreateGoodies()
        {
            SetGoodies(goodiesType);
        }

        public void DeleteGoodies()
        {
            SetGoodies(typeGoodies.None);
        }

        /// <summary>
        /// Only existing cells change, empty places in the selection are skipped, and the goodie
        /// view is rebuilt once at the end.
        /// </summary>
        void SetGoodies(typeGoodies good)
        {
            foreach (Curseur c in listSelectNode)
            {
                DefNode node = defMaze.Nodes[c.i, c.j, c.k];
                if (node != null)
                {
                    node.Good = good;
                }
            }
            terrain.CreateGoodies();
        }

        /// <summary>
        /// Puts the shortcut on the current cell (null removes it); an empty place is left as is.
        /// </summary>
        public void SetShortcut(Shortcut shortcut)
        {
            // Acts on defMaze.CurrentI, CurrentJ and CurrentK, the last cell picked, not on the
            // whole selection.
            DefNode node = defMaze.Nodes[defMaze.CurrentI, defMaze.CurrentJ, defMaze.CurrentK];
            if (node != null)
            {
                node.shortcut = shortcut;
                terrain.CreateShortcut();
            }
        }

        /// <summary>
        /// Adds an actor starting on the current cell (type 0 hero, 1 to 3 ghosts).
        /// </summary>
        public void AddActor(int type, Axis direction, float vitesse, float delay, float searchDelay)
        {
            DefNode node = defMaze.Nodes[defMaze.CurrentI, defMaze.CurrentJ, defMaze.CurrentK];
            // Starts at the cell's world position, which is the grid index times SizeCell: cell
            // (2, 0, 3) with SizeCell 1.5 starts at (3, 0, 4.5).
            Acteur acteur = new Acteur(new Vector3(defMaze.CurrentI, defMaze.CurrentJ, defMaze.CurrentK) * defMaze.SizeCell, direction, type, 1);
            acteur.Vitesse = vitesse;
            acteur.Delay = delay;
            acteur.SearchDelay = searchDelay;
            // Index is the cell's position in ListNode.
            acteur.Index = defMaze.ListNode.IndexOf(node);
            defMaze.Acteurs.Add(acteur);
            terrain.CreateActors();
            // The list is refilled so its indexes keep matching defMaze.Acteurs.
            ShowActors();
        }

        public void RemoveActor(int index)
        {
            // index comes from the list box, which mirrors the order of Acteurs.
            defMaze.Acteurs.RemoveAt(index);
            terrain.CreateActors();
            ShowActors();
        }

        void ShowMaze()
        {
            refreshing = true;
            txtTitle.Text = defMaze.Title;
            comboSky.SelectedItem = defMaze.skyBoxName;
            comboTrack.SelectedItem = defMaze.mp3TrackName;
            chkActorToStart.Checked = defMaze.setActorToStart;
            chkRestaureGoodies.Checked = defMaze.restaureGoodies;
            // Limits the cell fields to the grid: Dimension 10 gives 0..9. Lowering Maximum clamps
            // a larger current value, and that change writes nothing back because refreshing is
            // still set.
            numI.Maximum = numJ.Maximum = numK.Maximum = defMaze.Dimension - 1;
            refreshing = false;
            ShowActors();
            // Re-selects the stored current cell as the only selection, which also loads its
            // shortcut fields.
            UpdateCurrentPositionFromTerrain(defMaze.CurrentI, defMaze.CurrentJ, defMaze.CurrentK, false);
        }

        void ShowActors()
        {
            listActors.Items.Clear();
            // The list shows the ToString text of each actor.
            listActors.Items.AddRange(defMaze.Acteurs.ToArray());
        }

        void ShowZoom()
        {
            refreshing = true;
            // The view's float zoom is cast to decimal and must stay within the field's -100..100
            // range.
            numZoom.Value = (decimal)terrain.GetZoom();
            refreshing = false;
        }

        void NewDialog()
        {
            Form dialog = new Form();
            dialog.Text = "New maze";
            TextBox name = new TextBox();
            name.Text = "Maze";
            // Dimension 2 to 50, default 10; cell size 0.5 to 10 in steps of 0.1, default 1.
            NumericUpDown dimension = Number(2, 50, 10), size = Number(0.5m, 10, 1, 1);
            Button ok = Button("OK", null);
            // Only the OK button returns DialogResult.OK; closing the window any other way creates
            // nothing.
            ok.DialogResult = DialogResult.OK;
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.Dock = DockStyle.Fill;
            flow.Controls.AddRange(new Control[] { Caption("Name"), name, Caption("Dimension"), dimension, Caption("Cell size"), size, ok });
            dialog.Controls.Add(flow);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                NewMaze(name.Text, (int)dimension.Value, (float)size.Value);
            }
        }

        void FileDialog(FileDialog dialog, Action<string> action)
        {
            // The same setup serves Open and Save: only .b3d files are listed, and action runs
            // only after OK.
            dialog.Filter = "Maze (*.b3d)|*.b3d";
            dialog.FileName = fileName;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                action(dialog.FileName);
            }
        }

        // Helpers that lay the settings out two to a line: a caption, then its control.
        T Add<T>(string caption, T control) where T : Control
        {
            // With a caption, the label (85 wide) and the control (160 wide) share a line; without
            // one, the control takes the full 254.
            if (caption != null)
            {
                panel.Controls.Add(Caption(caption));
                control.Width = 160;
            }
            else
            {
                control.Width = 254;
            }
            panel.Controls.Add(control);
            return control;
        }

        void Section(string text)
        {
            Label label = Caption(text);
            // Bold and full width, so each section title starts its own line.
            label.Font = new Font(label.Font, FontStyle.Bold);
            label.Width = 254;
            panel.Controls.Add(label);
        }

        static Label Caption(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.Width = 85;
            return label;
        }

        static ComboBox Combo(System.Collections.IEnumerable items = null)
        {
            ComboBox combo = new ComboBox();
            // DropDownList prevents free typing, so SelectedItem is always one of the items or
            // null.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            if (items != null)
            {
                foreach (object item in items)
                {
                    combo.Items.Add(item);
                }
            }
            return combo;
        }

        static Axis[] Axes()
        {
            // The order sets the combo index: index 0 is pX, the default direction for shortcuts
            // and actors.
            return new Axis[] { Axis.pX, Axis.pY, Axis.pZ, Axis.mX, Axis.mY, Axis.mZ };
        }

        static NumericUpDown Number(decimal min, decimal max, decimal value, int decimals = 0)
        {
            NumericUpDown number = new NumericUpDown();
            number.Minimum = min;
            number.Maximum = max;
            number.Value = value;
            number.DecimalPlaces = decimals;
            // One decimal place steps by 0.1; otherwise the step is 1.
            number.Increment = decimals == 1 ? 0.1m : 1;
            return number;
        }

        static CheckBox Check(string text, bool check)
        {
            CheckBox box = new CheckBox();
            box.Text = text;
            box.Checked = check;
            box.Width = 125;
            return box;
        }

        static Button Button(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            // Adding a null handler does nothing, which is how the New dialog's OK button gets no
            // click action.
            button.Click += click;
            return button;
        }
    }
}
