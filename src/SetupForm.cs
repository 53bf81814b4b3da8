/*
 * Runs the plugin's setup window, a tabbed WinForms form for render settings and material node
 * trees, animation options, GPU device and out-of-core settings, and activation. The constructor
 * gathers the eight per-device controls into parallel lists, gives the two tree views to
 * MaterialManager and ViewManager, loads saved values from UiManager's configuration and starts a
 * one-second timer. Each tick refreshes the network and subscription labels at most about once a
 * second. When the Revit selection differs from the last one seen, the tick also rebuilds the
 * proxy and material controls. Most menu and button handlers forward to static managers inside a
 * try/catch that reports through UiManager.DisplayException. Closing the form stops the network
 * status listener, saves the window position and settings, and closes the viewport if it is open.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;

namespace OctaneRenderPlugin {

	/// <summary>
	/// Tabs are added in InitializeComponent in the order Settings (index 0), Materials, Animation,
	/// Cuda Devices, Activation; comboBoxNodeType_SelectedIndexChanged and the node-type code rely
	/// on index 0 meaning the settings tree and any other index meaning the material tree.
	/// </summary>
	public class SetupForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Index i in this list and the two below describes the same device slot, 0 to 7.
		/// PopulateCudaDevices addresses all three lists by device index, so the Add order in the
		/// constructor must match the on-screen rows.
		/// </summary>
		public List<CheckBox> m_CudaCheckBoxes;
		public List<CheckBox> m_CudaPriorityCheckBoxes;
		public List<Label> m_CudaDeviceLabels;
		/// <summary>
		/// Gates every tab except Activation in tabControl1_SelectedIndexChanged;
		/// SetActivationStatus sets it to true, and the property lets other code read or set it.
		/// </summary>
		private bool m_AccountActivated;
		private System.Windows.Forms.Timer m_SetupFormTimer;
		/// <summary>
		/// Selection ids seen at the last tick. Null makes the next tick treat the selection as
		/// new, which is how RefreshSelectionControls forces a rebuild.
		/// </summary>
		private ICollection<ElementId> m_SelectedElements;
		/// <summary>
		/// While true, treeView2_AfterSelect returns at once, so callers can change the material
		/// tree's selected node without rebuilding the edit controls for each change.
		/// </summary>
		public bool m_IgnoreTreeSelectionEvents;
		/// <summary>
		/// Start of the throttle on the status labels in the tick handler. It is set to the
		/// construction time, so the first label refresh waits until more than one second has
		/// passed.
		/// </summary>
		private System.DateTime m_LastNetRenderStatusUpdate = System.DateTime.Now;

		public bool AccountActivated
		{
			get { return m_AccountActivated; }
			set { m_AccountActivated = value; }
		}

		public SetupForm()
		{
			InitializeComponent();

			// The release label shows the file version of the plugin assembly itself, read from
			// its file on disk through assembly.Location.
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
			string version = fvi.FileVersion;
			releaseNumberLabel.Text = "Release Number : " + version;

			// Wired here rather than in InitializeComponent, so the activation and animation tab
			// locks apply only after the constructor has run.
			tabControl1.SelectedIndexChanged += new EventHandler(tabControl1_SelectedIndexChanged);

			// Checkboxes 1 to 8 go in row order, so list index 0 is the first row; the same holds
			// for the priority boxes and labels below.
			m_CudaCheckBoxes = new List<CheckBox>();
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox1);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox2);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox3);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox4);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox5);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox6);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox7);
			m_CudaCheckBoxes.Add(cudaDeviceCheckBox8);

			m_CudaPriorityCheckBoxes = new List<CheckBox>();
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox1);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox2);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox3);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox4);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox5);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox6);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox7);
			m_CudaPriorityCheckBoxes.Add(cudaPriorityCheckBox8);

			m_CudaDeviceLabels = new List<Label>();
			m_CudaDeviceLabels.Add(cudaDeviceLabel1);
			m_CudaDeviceLabels.Add(cudaDeviceLabel2);
			m_CudaDeviceLabels.Add(cudaDeviceLabel3);
			m_CudaDeviceLabels.Add(cudaDeviceLabel4);
			m_CudaDeviceLabels.Add(cudaDeviceLabel5);
			m_CudaDeviceLabels.Add(cudaDeviceLabel6);
			m_CudaDeviceLabels.Add(cudaDeviceLabel7);
			m_CudaDeviceLabels.Add(cudaDeviceLabel8);


			//NOTE - the viewport window *must* be recreated when the 3d view changes, because a new Node tree is built for the view.
			//Ideally, this would just be done when the view is actually changed by the user.  The SDK doesn't really allow for that
			//without unreasonable gymnastics.
			//The next best option is to recreate the viewport window in the timer tick event - however, that is not desirable if the user
			//is using a different viewport window for another view, so we only do it here when the user explicitly navigates to the 
			//setup panel
			HostManager.HandleViewChangeEvent();

			// Each manager receives the tree it fills and the group box in which the selected
			// node's edit controls are built.
			MaterialManager.SetTreeView(materialTreeView, groupBoxMaterials);
			ViewManager.SetTreeView(settingsTreeView, groupBoxSettings);

			// Setting Checked here can raise resolutionLockCheckBox_CheckedChanged during
			// construction; that handler returns early unless UiManager reports the setup window
			// open.
			resolutionLockCheckBox.Checked = UiManager.GetConfiguration().m_ConfigurationData.ResolutionLocked;

			// ShowAlways makes the tips appear even when the form is not the active window, which
			// matters for a tool window inside Revit.
			ToolTip toolTip1 = new ToolTip();
			toolTip1.ShowAlways = true;
			toolTip1.SetToolTip(settingsTreeView, "Rightclick for options.");
			toolTip1.SetToolTip(materialTreeView, "Rightclick for options.");
			toolTip1.SetToolTip(resolutionLockCheckBox, "Toggles between setting the render resolution by the Viewport size or by setting the 'resolution' in the 'rendertarget'.");
			toolTip1.SetToolTip(favouritesComboBox, "Select from the Favourites list to apply that material to the current material.  Rightclick the current material to save it as a Favourite.");
			toolTip1.SetToolTip(copyProxyButton, "Copy the selected Element proxy information into the proxy clipboard.");
			toolTip1.SetToolTip(pasteProxyButton, "Paste the proxy information from the proxy clipboard to the selected Element.");
			toolTip1.SetToolTip(replicateProxyButton, "Replicate the current proxy info to all family instances of the same name in the scene.");
			toolTip1.SetToolTip(endFrameTextBox, "The last walkthrough animation frame to be rendered.  Leave at 0 to use the last Revit camera frame.");
			toolTip1.SetToolTip(startAtCurrentFrameCheckBox, "Starts the walkthrough at the current frame rather than frame 1 when ticked.");

			Configuration config = UiManager.GetConfiguration();
			animationOutputFolderButton.Text = config.m_ConfigurationData.AnimationOutputFolder;
			animationPrefixTextBox.Text = config.m_ConfigurationData.AnimationFilePrefix;
			// The three animation buttons start disabled. In this class, only the exception path
			// of exportAnimationButton_Click enables anything, and it enables just the two animate
			// buttons.
			animateSunStudyButton.Enabled = false;
			animateWalkthroughButton.Enabled = false;
			exportAnimationButton.Enabled = false;


			// These values come from HostManager. Of the three, only the shutter speed is read
			// back, in OnFormClosing; the end frame and start-at-current-frame controls are not
			// written back here.
			shutterSpeedTextBox.Text = HostManager.m_ShutterSpeed.ToString();
			endFrameTextBox.Text = HostManager.m_LastAnimationFrame.ToString();
			startAtCurrentFrameCheckBox.Checked = HostManager.m_StartAtCurrentAnimationFrame;


			toolTip1.SetToolTip(shutterSpeedTextBox, "Used to render camera motion blur in Walkthroughs.  Use 0 for no motion blur.");

			// A WinForms timer raises Tick on the UI thread, so the handler can touch controls and
			// Revit selection state directly. Ticks come every 1000 ms until the handler stops the
			// timer.
			m_SetupFormTimer = new System.Windows.Forms.Timer();
			m_SetupFormTimer.Interval = 1000;
			m_SetupFormTimer.Tick += new EventHandler(SetupFormTimerTickEvent);
			m_SetupFormTimer.Start();

			HostManager.FillFavouritesComboBox(this);

			// Manual placement overrides the CenterScreen start set in InitializeComponent and
			// restores the SetupX and SetupY that OnFormClosing saved.
			StartPosition = FormStartPosition.Manual;
			Location = new System.Drawing.Point(UiManager.GetConfiguration().m_ConfigurationData.SetupX, UiManager.GetConfiguration().m_ConfigurationData.SetupY);

			// Paired with StopNetStatusListener in OnFormClosing; the tick handler reads the
			// status it produces through GetNetworkRenderStatusStr.
			OctaneWrapper.StartNetStatusListener();
		}

		/// <summary>
		/// Rebuilds the selection's controls as the timer does on a new selection, for data that
		/// changed under an unchanged selection.
		/// </summary>
		public void RefreshSelectionControls()
		{
			m_SelectedElements = null;
			// The handler ignores both arguments, so a null sender is fine.
			SetupFormTimerTickEvent(null, EventArgs.Empty);
		}

		/// <summary>
		/// Runs once per timer tick and also directly from RefreshSelectionControls. Any exception
		/// stops the timer for good, reports the error, asks for a plugin restart and closes the
		/// form.
		/// </summary>
		public void SetupFormTimerTickEvent(object sender, EventArgs args)
		{
			try
			{
				// When UiManager no longer reports the window open, the timer is stopped and
				// released, so no later tick runs against a closed form.
				if (!UiManager.IsSetupWindowOpen())
				{
					m_SetupFormTimer.Stop();
					m_SetupFormTimer = null;
				}
				else
				{
					// DateTime ticks are 100 ns, so 10000000 ticks is one second. With a 1000 ms
					// timer, the labels refresh on roughly every tick or every second tick,
					// depending on timer jitter.
					if (DateTime.Now.Ticks - m_LastNetRenderStatusUpdate.Ticks > 10000000)
					{
						networkRenderStatusLabel.Text = OctaneWrapper.GetNetworkRenderStatusStr();
						m_LastNetRenderStatusUpdate = System.DateTime.Now;
                        subscriptionStatusLabel.Text = OctaneWrapper.GetSubscriptionStatusStr();
					}

					// A null ActiveUIDocument means no document is active, and the selection check
					// is skipped for that tick.
					if (Application.thisApp.m_UiApplication.ActiveUIDocument != null)
					{
						ICollection<ElementId> currentSelectedElements = Application.thisApp.m_UiApplication.ActiveUIDocument.Selection.GetElementIds();
						bool newSelectionMade = false;
						// The selection counts as new if there was no earlier one, if the count
						// changed, or if any current id is missing from the earlier set. For
						// example, an earlier {5, 7} and a current {7, 9} have equal counts, but 9
						// is missing, so the selection is new.
						if (m_SelectedElements == null)
						{
							newSelectionMade = true;
						}
						else if (currentSelectedElements.Count != m_SelectedElements.Count)
						{
							newSelectionMade = true;
						}
						else
						{
							foreach (ElementId currentid in currentSelectedElements)
							{
								// A failure inside Contains is treated as a changed selection,
								// which leads to a rebuild rather than stale controls.
								try
								{
									if (!m_SelectedElements.Contains(currentid))
									{
										newSelectionMade = true;
										break;
									}
								}
								catch (Exception)
								{
									newSelectionMade = true;
									break;
								}
							}
						}
						if (newSelectionMade)
						{
							// Proxies are applied before the proxy button and both material combos
							// are refreshed. The cache is updated only after all four calls
							// return; if one throws, the outer catch closes the form instead.
							ProxyManager.ApplyAllDefaultProxies(); 
							ProxyManager.SetupProxyButton();
							HostManager.PopulateSelectionMaterialsComboBox();
							HostManager.PopulateSceneMaterialsComboBox();
							m_SelectedElements = currentSelectedElements;
						}

					}

				}
			}
			catch (Exception e)
			{
				// The timer is stopped before the message box is shown, so no further tick runs
				// while the modal box pumps messages.
				m_SetupFormTimer.Stop();
				m_SetupFormTimer = null;
				UiManager.DisplayException("SetupFormTimerTickEvent", e);

				System.Windows.Forms.MessageBox.Show("Pls restart the plugin.");
				Close();
			}
		}

		/// <summary>
		/// Enforces two locks by switching the tab back. Before activation, only the Activation tab
		/// may be shown. While HostManager reports an animation render, only the Animation tab may
		/// be shown. Setting SelectedTab from inside the handler raises this event again for the
		/// tab it restores.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_AccountActivated && tabControl1.SelectedTab != activationTabPage)
			{
				System.Windows.Forms.MessageBox.Show("Activate the plugin to access this Tab.");

				tabControl1.SelectedTab = activationTabPage;
				return;
			}

			//Handle switching to Animation Tab
			if (HostManager.IsRenderingAnimation())
			{
				if (tabControl1.SelectedTab != animationTabPage)
				{
					System.Windows.Forms.MessageBox.Show("You cannot change tabs whilst rendering an animation.");
					tabControl1.SelectedTab = animationTabPage;
				}
			}
		}

		/// <summary>
		/// Writes the demo status text and marks the account activated, which unlocks every tab in
		/// tabControl1_SelectedIndexChanged.
		/// </summary>
		public void SetActivationStatus()
		{
			activationStatusLabel.Text = "Account not required in DEMO version";
			m_AccountActivated = true;
		}

		/// <summary>
		/// Fills slots 0 to deviceCount-1 from OctaneWrapper and greys out the remaining slots up
		/// to 8. It relies on the device count being at most 8, the size of each control list.
		/// </summary>
		public void PopulateCudaDevices()
		{
			int deviceCount = OctaneWrapper.GetDeviceCount();
			int i;

			for (i = 0; i < deviceCount; i++)
			{
				// The compute model is divided by 10 and printed with one decimal. A value of 61
				// shows as "(model 6.1)", and 75 shows as "(model 7.5)".
				String name = OctaneWrapper.GetDeviceName(i) + " (model " + (OctaneWrapper.GetDeviceComputeModel(i) / 10.0).ToString("0.0") + ")";
				m_CudaCheckBoxes[i].Enabled = true;
				m_CudaDeviceLabels[i].Text = name;
				m_CudaCheckBoxes[i].Checked = OctaneWrapper.GetDeviceRenderActivity(i);

				m_CudaPriorityCheckBoxes[i].Enabled = true;
				m_CudaPriorityCheckBoxes[i].Checked = OctaneWrapper.GetDeviceUsesRenderPriority(i);
			}
			// Unused slots are unchecked and disabled. Their priority checkboxes are disabled but
			// keep whatever Checked state they had.
			for (i = deviceCount; i < 8; i++)
			{
				m_CudaCheckBoxes[i].Checked = false;
				m_CudaDeviceLabels[i].Text = "Not Available";
				m_CudaCheckBoxes[i].Enabled = false;
				m_CudaPriorityCheckBoxes[i].Enabled = false;
			}

			// Assigning SelectedIndex raises renderPriorityComboBox_SelectedIndexChanged when the
			// index changes, which saves and applies the priority. The explicit SetRenderPriority
			// applies it even when the index is unchanged.
			renderPriorityComboBox.SelectedIndex = UiManager.GetConfiguration().m_ConfigurationData.RenderPriority;
			OctaneWrapper.SetRenderPriority(UiManager.GetConfiguration().m_ConfigurationData.RenderPriority);

			outOfCoreEnabledCheckBox.Checked = OctaneWrapper.GetOutOfCoreEnabled();

			// The headroom arrives in bytes and is shown in MB with integer division; 2147483648
			// bytes shows as 2048.
			outOfCoreHeadroomTextBox.Text = (OctaneWrapper.GetOutOfCoreGpuHeadroom() / 1024 / 1024).ToString();

			OutOfCoreMemoryUsage outOfCoreMemoryUsage = new OutOfCoreMemoryUsage();
			OctaneWrapper.GetOutOfCoreMemoryUsage(ref outOfCoreMemoryUsage);

			// The out-of-core limit is shown in whole GB, so fractions are dropped: 8589934592
			// bytes shows as 8, and 1.5 GB would show as 1.
			outOfCoreLimitTextBox.Text = (outOfCoreMemoryUsage.maxOutOfCore / 1024 / 1024 / 1024).ToString();
				
			

		}

		/// <summary>
		/// Closing order: stop the network status listener, store the window position, save
		/// settings, copy the shutter speed back, close the viewport, then save the resolution
		/// lock.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			OctaneWrapper.StopNetStatusListener();
			// Stored before SaveSettings so that the next constructor reopens the window at this
			// position.
			UiManager.GetConfiguration().m_ConfigurationData.SetupX = this.Location.X;
			UiManager.GetConfiguration().m_ConfigurationData.SetupY = this.Location.Y;
			UiManager.GetConfiguration().SaveSettings();

			// Empty or non-integer text keeps the shutter speed the host has.
			if (int.TryParse(UiManager.GetSetupForm().shutterSpeedTextBox.Text, out int shutterSpeed))
				HostManager.m_ShutterSpeed = shutterSpeed;

			// The viewport window is closed together with the setup form.
			if (UiManager.IsViewportOpen()) {
				UiManager.GetViewportForm().Close();
			}
			UiManager.SaveResolutionLockToConfiguration();
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The Apply and Reset buttons only forward to RenderManager, which works with the device
		/// checkboxes through the public lists.
		/// </summary>
		private void cudaDevicesApplyButton_Click(object sender, EventArgs e)
		{
			try
			{
				RenderManager.MenuCommand_ApplyCudaDevices();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("cudaDevicesApplyButton_Click", ex);
			}
		}

		private void cudaDevicesResetButton_Click(object sender, EventArgs e)
		{
			try
			{
				RenderManager.MenuCommand_ResetCudaDevices();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("cudaDevicesResetButton_Click", ex);
			}
		}

		private void SettingsOpenViewportButton_Click(object sender, EventArgs e)
		{
			try
			{
				Application.thisApp.OpenViewport();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("SettingsOpenViewportButton_Click", ex);
			}
		}

		/// <summary>
		/// Each tree item's Tag holds its Node. Selecting an item rebuilds that node's edit
		/// controls in groupBoxSettings.
		/// </summary>
		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			Node node = settingsTreeView.SelectedNode.Tag as Node;
			if (node == null)
			{
				System.Windows.Forms.MessageBox.Show("Internal Error - unable to fill node edit box - no node info for the selected tree item.");
				return;
			}
			node.CreateNodeEditControls(groupBoxSettings);
		}

		/// <summary>
		/// This is the material-tree version of the handler above, with the
		/// m_IgnoreTreeSelectionEvents guard. Its edit controls go in groupBoxMaterials.
		/// </summary>
		private void treeView2_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (m_IgnoreTreeSelectionEvents)
				return;

			Node node = materialTreeView.SelectedNode.Tag as Node;
			if (node == null)
			{
				System.Windows.Forms.MessageBox.Show("Internal Error - unable to fill node edit box - no node info for the selected tree item.");
				return;
			}
			node.CreateNodeEditControls(groupBoxMaterials);
		}

		/// <summary>
		/// A right click first selects the item under the cursor, so the menu's Opening handler and
		/// commands act on the clicked node. A click on empty space selects nothing and shows no
		/// menu.
		/// </summary>
		private void treeView1MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				settingsTreeView.SelectedNode = settingsTreeView.GetNodeAt(e.X, e.Y);
				if (settingsTreeView.SelectedNode != null)
				{
					contextMenuStripSettings.Show(settingsTreeView.PointToScreen(e.Location));
				}
			}
		}

		private void treeView2MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				materialTreeView.SelectedNode = materialTreeView.GetNodeAt(e.X, e.Y);
				if (materialTreeView.SelectedNode != null)
				{
					contextMenuStripMaterials.Show(materialTreeView.PointToScreen(e.Location));
				}
			}
		}

		/// <summary>
		/// For a proxy element, the proxy's own material tree is shown and the combo item is not
		/// used. Otherwise, an item whose material index equals HostManager.NullElementId() is
		/// ignored.
		/// </summary>
		private void comboBoxSelectionMaterials_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (ProxyManager.ElementIsAProxy())
				{
					ProxyManager.m_Proxys[ProxyManager.m_CurrentSelectedElementIndex.m_ViewIndex].FillMaterialTree();
					return;
				}

				HostManager.UserData selectedItem = (HostManager.UserData)selectionMaterialsComboBox.SelectedItem;
				if (selectedItem.Value.m_MaterialIndex == HostManager.NullElementId())
					return;

				// A material node without an Octane API node gets API nodes created for all pins
				// before its tree is filled. The edit box is then cleared, because it may still
				// hold controls from the previous material.
				Node materialNode = MaterialManager.GetMaterialNode(selectedItem.Value);
				if (materialNode != null)
				{
					if (materialNode.m_OctaneApiNode == IntPtr.Zero)
					{
						materialNode.CreateOctaneApiNodesForAllPins();
					}
					materialNode.FillTreeView(materialTreeView);
					Node.ClearNodeEditControls(groupBoxMaterials);
				}
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("comboBoxSelectionMaterials_SelectedIndexChanged", ex);
			}
		}

		/// <summary>
		/// Same flow as the selection combo, without the proxy branch. This handler has no
		/// try/catch of its own.
		/// </summary>
		private void comboBoxSceneMaterials_SelectedIndexChanged(object sender, EventArgs e)
		{
			HostManager.UserData selectedItem = (HostManager.UserData)sceneMaterialsComboBox.SelectedItem;
			if (selectedItem.Value.m_MaterialIndex == HostManager.NullElementId())
				return;

			Node materialNode = MaterialManager.GetMaterialNode(selectedItem.Value);
			if (materialNode != null)
			{
				if (materialNode.m_OctaneApiNode == IntPtr.Zero)
				{
					materialNode.CreateOctaneApiNodesForAllPins();
				}
				materialNode.FillTreeView(materialTreeView);
				Node.ClearNodeEditControls(groupBoxMaterials);
			}
		}

		/// <summary>
		/// Shared by the node-type combo in both trees' edit controls. Tab index 0 selects the
		/// settings tree, and any other index selects the material tree. The not-connected entry
		/// does nothing, the delete entry empties the pin, and any other text is looked up by
		/// display name.
		/// </summary>
		public void comboBoxNodeType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				string selectedType = ((System.Windows.Forms.ComboBox)sender).SelectedItem.ToString();
				Node node;
				if (tabControl1.SelectedIndex == 0)
					node = settingsTreeView.SelectedNode.Tag as Node;
				else
					node = materialTreeView.SelectedNode.Tag as Node;

				if (selectedType == Node.NOT_CONNECTED_STRING)
					return;

				if (selectedType == Node.DELETE_NODE_STRING)
				{
					// Each child's TreeNode is removed from the view, and its reference is
					// cleared. The child list itself is cut off when m_FirstChild is set to null
					// below.
					for (Node child = node.m_FirstChild; child != null; child = child.m_NextSibling)
					{
						child.m_TreeNode.Remove();
						child.m_TreeNode = null;
					}
					// The pin is detached in Octane only when the parent already has an API node,
					// and only then is the change manager updated.
					if (node.m_Parent.m_OctaneApiNode != IntPtr.Zero)
					{
						OctaneWrapper.SetPinNodeByPinName(node.m_Parent.m_OctaneApiNode, node.m_PinName, IntPtr.Zero);
						RenderManager.UpdateChangeManager(false);
					}
					// The node stays in the tree as an empty pin of unknown type. Its label and
					// edit controls are refreshed to show that.
					node.m_FirstChild = null;
					node.m_NullNode = true;
					node.m_OctaneApiNodeType = OctaneNodeType.NODETYPE_UNKNOWN;
					node.SetTreeItemText();
					node.CreateNodeEditControls(tabControl1.SelectedIndex == 0 ? groupBoxSettings : groupBoxMaterials);
				}
				else
				{
					// The loop scans ApiNodeTypesStr rows until column 0 reads "end", matching the
					// selected text against column 2. There is no break, so the last match wins:
					// if rows 3 and 7 both match, typeIndex is 7.
					int typeIndex = -1;
					for (int i = 0; OctaneWrapper.ApiNodeTypesStr[i, 0] != "end"; i++)
					{
						if (selectedType == OctaneWrapper.ApiNodeTypesStr[i, 2])
							typeIndex = i;
					}
					if (typeIndex == -1)
					{
						System.Windows.Forms.MessageBox.Show("Error - node type not found");
						return;
					}
					// ChangeNodeType returns the replacement node, so edit controls are built for
					// it and not for the old node.
					Node newNode = Node.ChangeNodeType(node, typeIndex);
					newNode.CreateNodeEditControls(tabControl1.SelectedIndex == 0 ? groupBoxSettings : groupBoxMaterials);
				}
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("comboBoxNodeType_SelectedIndexChanged", ex);
			}
		}

		/// <summary>
		/// Swaps the bottom bar for a status label and Cancel button. DoEvents processes pending
		/// messages so the change is painted before the calling code continues on the UI thread.
		/// </summary>
		public void HideButtons()
		{
			SettingsOpenViewportButton.Visible = false;
			btnExit.Visible = false;
			ConfigurationButton.Visible = false;
			resolutionLockCheckBox.Visible = false;
			helpButton.Visible = false;
			statusLabel.Visible = true;
			statusLabel.Text = "";
			cancelButton.Visible = true;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Reverses HideButtons and hides the status label and Cancel button again.
		/// </summary>
		public void ShowButtons()
		{
			SettingsOpenViewportButton.Visible = true;
			btnExit.Visible = true;
			ConfigurationButton.Visible = true;
			resolutionLockCheckBox.Visible = true;
			helpButton.Visible = true;
			statusLabel.Visible = false;
			cancelButton.Visible = false;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// DoEvents paints the new text at once. It also lets a click on the visible Cancel button
		/// reach cancelButton_Click, which calls RenderManager.CancelLoad.
		/// </summary>
		public void SetStatusText(string statusText)
		{
			statusLabel.Text = statusText;
			System.Windows.Forms.Application.DoEvents();
		}

		private void ConfigurationButton_Click(object sender, EventArgs e)
		{
			new ConfigurationForm().ShowDialog();
		}

		/// <summary>
		/// Unless the tree root is the default scene rendertarget, the root must be the active
		/// view's node. On a mismatch, an error is shown and the handler returns; the menu still
		/// opens, because e.Cancel stays false.
		/// </summary>
		private void contextMenuStripSettings_Opening(object sender, CancelEventArgs e)
		{
			try
			{
				Node selectedNode = settingsTreeView.SelectedNode.Tag as Node;
				Node rootNode = settingsTreeView.Nodes[0].Tag as Node;
				ElementIndex activeView = HostManager.GetActive3dView();

				if (activeView != null && rootNode != ViewManager.GetDefaultSceneRenderTargetNode())
				{
					Node viewNode = ViewManager.GetViewNode(activeView);
					if (viewNode != rootNode)
					{
						System.Windows.Forms.MessageBox.Show("Error in contextMenuStripSettings_Opening - tree rendertarget does not match the view rendertarget");
						return;
					}
				}

				// Every item is enabled first and then disabled by matching its text, so states
				// from an earlier opening do not carry over.
				ToolStripItemCollection items = contextMenuStripSettings.Items;
				ToolStripItem nodeGraphItem = null;
				foreach (ToolStripItem item in items)
				{
					item.Enabled = true;
					if (item.Text == "Show Node Graph")
						nodeGraphItem = item;
					if (item.Text == "Paste" && !selectedNode.CanPasteFromClipboard())
						item.Enabled = false;
					if (item.Text == "Load from Default" && !Node.DefaultFileExists("default rendertarget"))
						item.Enabled = false;

					// With both a root node and an active view, Delete is enabled only if the view
					// already has a rendertarget node, and Save only if it has none. Without both,
					// the two items are disabled.
					if (rootNode != null && activeView != null)
					{
						if (item.Text == "Delete Rendertarget from View" && ViewManager.GetViewNode(rootNode.m_ElementIndex) == null)
							item.Enabled = false;
						if (item.Text == "Save Rendertarget to View" && ViewManager.GetViewNode(rootNode.m_ElementIndex) != null)
							item.Enabled = false;
					}
					else
					{
						if (item.Text == "Delete Rendertarget from View")
							item.Enabled = false;
						if (item.Text == "Save Rendertarget to View")
							item.Enabled = false;
					}
				}
				// Removed after the loop, because removing an item while enumerating the
				// collection would throw. The removal lasts for the life of the menu, so later
				// openings do not find the item.
				if (nodeGraphItem != null)
					items.Remove(nodeGraphItem);
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("contextMenuStripSettings_Opening", ex);
			}
		}

		/// <summary>
		/// "Load from Default" stays enabled if either a default file or a default OCS file exists
		/// for the root's pin name. For proxy elements, the reconvert, default and save-all items
		/// are disabled.
		/// </summary>
		private void contextMenuStripMaterials_Opening(object sender, CancelEventArgs e)
		{
			try
			{
				Node selectedNode = materialTreeView.SelectedNode.Tag as Node;
				Node rootNode = materialTreeView.Nodes[0].Tag as Node;

				foreach (ToolStripItem item in contextMenuStripMaterials.Items)
				{
					item.Enabled = true;
					if (item.Text == "Paste" && !selectedNode.CanPasteFromClipboard())
						item.Enabled = false;
					if (item.Text == "Load from Default" && !Node.DefaultFileExists(rootNode.m_PinName) && !Node.DefaultOcsFileExists(rootNode.m_PinName))
						item.Enabled = false;

					if (ProxyManager.ElementIsAProxy())
					{
						if (item.Text == "Reconvert from Revit" || item.Text == "Reconvert from Inventor" || item.Text == "Load from Default" || item.Text == "Save All Scene Materials to Defaults")
							item.Enabled = false;
					}
				}
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("contextMenuStripMaterials_Opening", ex);
			}
		}

		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_Copy();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("copyToolStripMenuItem_Click", ex);
			}
		}

		private void pasteToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_Paste();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("pasteToolStripMenuItem1_Click", ex);
			}
		}

		private void saveAsDefaultToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_SaveToDefault();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("saveAsDeafultToolStripMenuItem1_Click", ex);
			}
		}

		private void loadFromDefaultToolStripMenuItem_Click_1(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_LoadFromDefault();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("loadFromDefaultToolStripMenuItem_Click_1", ex);
			}
		}

		private void saveRendertargetToViewToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_SaveToView();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("saveRendertargetToViewToolStripMenuItem1_Click", ex);
			}
		}

		private void deleteRendertargetFromViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_DeleteFromView();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("deleteRendertargetFromViewToolStripMenuItem_Click", ex);
			}
		}

		private void exportRendertargetSettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_Export();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("exportRendertargetSettingsToolStripMenuItem_Click", ex);
			}
		}

		private void importRendertargetSettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				ViewManager.MenuCommand_Import();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("importRendertargetSettingsToolStripMenuItem_Click", ex);
			}
		}

		private void copyToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_Copy();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("copyToolStripMenuItem1_Click", ex);
			}
		}

		private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_Paste();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("pasteToolStripMenuItem_Click", ex);
			}
		}

		private void liveDBToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_LoadFromLiveDB();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("liveDBToolStripMenuItem_Click", ex);
			}
		}

		private void reconvertFromRevitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_ReconvertMaterial();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("reconvertFromRevitToolStripMenuItem_Click", ex);
			}
		}

		private void loadFromDefaultToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_LoadFromDefault();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("loadFromDefaultToolStripMenuItem_Click", ex);
			}
		}

		private void saveAsDeafultToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_SaveToDefault();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("saveAsDeafultToolStripMenuItem_Click", ex);
			}
		}

		private void importToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_Import();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("importToolStripMenuItem_Click", ex);
			}
		}

		private void exportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_Export();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("exportToolStripMenuItem_Click", ex);
			}
		}

		private void saveAllSceneMaterialsToDefaultsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_SaveAllMaterialsToDefault();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("saveAllSceneMaterialsToDefaultsToolStripMenuItem_Click", ex);
			}
		}

		private void activateButton_Click(object sender, EventArgs e)
		{
			try
			{
				RenderManager.MenuCommand_Activate(usernameTextBox.Text, passwordTextBox.Text);
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("activateButton_Click", ex);
			}
		}

		private void deactivateButton_Click(object sender, EventArgs e)
		{
			try
			{
				RenderManager.MenuCommand_Deactivate(usernameTextBox.Text, passwordTextBox.Text);
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("deactivateButton_Click", ex);
			}
		}

		private void SetupForm_Load(object sender, EventArgs e)
		{
		}

		private void cudaErrorsButton_Click(object sender, EventArgs e)
		{
			OctaneWrapper.OpenLogWindow();
		}

		/// <summary>
		/// Runs only while UiManager reports the setup window open. Unlocked with an open viewport,
		/// the resolution follows the viewport panel size minus UiManager.m_ViewportPadding: an
		/// 800x600 panel with padding 10 gives 790x590.
		/// </summary>
		private void resolutionLockCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (!UiManager.IsSetupWindowOpen())
					return;

				if (!UiManager.IsResolutionLocked() && UiManager.IsViewportOpen())
				{
					Node resolutionNode = RenderManager.GetResolutionNode();
					resolutionNode.m_NodeValueInt3.x = UiManager.GetViewportForm().panel1.Width - UiManager.m_ViewportPadding;
					resolutionNode.m_NodeValueInt3.y = UiManager.GetViewportForm().panel1.Height - UiManager.m_ViewportPadding;
					// The new size is pushed to Octane first, then the tree label is refreshed.
					// Edit controls are rebuilt only if the resolution node is the selected item.
					// The change manager is updated last.
					resolutionNode.SetOctaneApiNodeValue();
					resolutionNode.SetTreeItemText();
					if (settingsTreeView.SelectedNode != null)
					{
						Node selectedNode = settingsTreeView.SelectedNode.Tag as Node;
						if (selectedNode == resolutionNode)
							resolutionNode.CreateNodeEditControls(groupBoxSettings);
					}
					RenderManager.UpdateChangeManager(false);
				}
				else
				{
					Node resolutionNode = RenderManager.GetResolutionNode();
					resolutionNode.SetTreeItemText();
					if (settingsTreeView.SelectedNode != null)
					{
						Node selectedNode = settingsTreeView.SelectedNode.Tag as Node;
						if (selectedNode == resolutionNode)
							resolutionNode.CreateNodeEditControls(groupBoxSettings);
					}
				}
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("resolutionLockCheckBox_CheckedChanged", ex);
			}
		}

		private void pictureBox1_Click(object sender, EventArgs e)
		{
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			RenderManager.CancelLoad();
		}

		/// <summary>
		/// The dialog opens at the configuration's ProgressiveSaveOutputFolder. The chosen path is
		/// kept only as the button's text until an animate handler copies it into
		/// AnimationOutputFolder.
		/// </summary>
		private void animationOutputFolderButton_Click(object sender, EventArgs e)
		{
			Configuration config = UiManager.GetConfiguration();
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			folderDialog.Description = "Select a folder";
			folderDialog.SelectedPath = config.m_ConfigurationData.ProgressiveSaveOutputFolder;
			if (folderDialog.ShowDialog() == DialogResult.OK)
			{
				animationOutputFolderButton.Text = folderDialog.SelectedPath;
			}
		}

		/// <summary>
		/// The button text doubles as the state: "Cancel" means an animation is running. Clicking
		/// while it reads "Cancel" sets HostManager.m_AnimationCancelled and restores the button.
		/// Otherwise the folder and prefix are saved, and the button goes red with "Cancel" while
		/// the demo message is shown and then restored.
		/// </summary>
		private void AnimateSunStudyButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (animateSunStudyButton.Text == "Cancel")
				{
					HostManager.m_AnimationCancelled = true;
					animateSunStudyButton.Text = "Animate Sun Study";
					// The original colour is copied from the walkthrough button, which is not in
					// the red state at this point.
					animateSunStudyButton.ForeColor = animateWalkthroughButton.ForeColor;
					System.Windows.Forms.MessageBox.Show("Sun Study Animation Cancelled");
				}
				else
				{
					Configuration config = UiManager.GetConfiguration();
					config.m_ConfigurationData.AnimationOutputFolder = animationOutputFolderButton.Text;
					config.m_ConfigurationData.AnimationFilePrefix = animationPrefixTextBox.Text;
					config.SaveSettings();

					animateSunStudyButton.Text = "Cancel";
					animateSunStudyButton.ForeColor = System.Drawing.Color.Red;

					System.Windows.Forms.MessageBox.Show("Animation rendering is not available in the demo version of the plugin");

					if (animateSunStudyButton.Text == "Cancel")
					{
						animateSunStudyButton.Text = "Animate Sun Study";
						animateSunStudyButton.ForeColor = animateWalkthroughButton.ForeColor;
						System.Windows.Forms.MessageBox.Show("Sun Study Animation Complete");
					}
				}
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("AnimateSunStudyButton_Click", ex);
				animateSunStudyButton.Text = "Animate Sun Study";
				animateSunStudyButton.ForeColor = animateWalkthroughButton.ForeColor;
			}
		}

		/// <summary>
		/// Same text-as-state pattern as the sun study button; this one takes its normal colour
		/// from the sun study button.
		/// </summary>
		private void animateWalkthroughButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (animateWalkthroughButton.Text == "Cancel")
				{
					HostManager.m_AnimationCancelled = true;
					animateWalkthroughButton.Text = "Animate Walkthrough";
					animateWalkthroughButton.ForeColor = animateSunStudyButton.ForeColor;
					System.Windows.Forms.MessageBox.Show("Walkthrough Animation Cancelled");
				}
				else
				{
					Configuration config = UiManager.GetConfiguration();
					config.m_ConfigurationData.AnimationOutputFolder = animationOutputFolderButton.Text;
					config.m_ConfigurationData.AnimationFilePrefix = animationPrefixTextBox.Text;
					config.SaveSettings();

					animateWalkthroughButton.Text = "Cancel";
					animateWalkthroughButton.ForeColor = System.Drawing.Color.Red;

					System.Windows.Forms.MessageBox.Show("Animation rendering is not available in the demo version of the plugin");

					if (animateWalkthroughButton.Text == "Cancel")
					{
						animateWalkthroughButton.Text = "Animate Walkthrough";
						animateWalkthroughButton.ForeColor = animateSunStudyButton.ForeColor;
						System.Windows.Forms.MessageBox.Show("Walkthrough Animation Cancelled");
					}
				}
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("animateWalkthroughButton_Click", ex);
				animateWalkthroughButton.Text = "Animate Walkthrough";
				animateWalkthroughButton.ForeColor = animateSunStudyButton.ForeColor;
			}
		}

		/// <summary>
		/// Index 0, 1 and 2 are Low, Medium and High, from the item list in InitializeComponent.
		/// Each change is saved to the configuration and applied to Octane at once.
		/// </summary>
		private void renderPriorityComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				UiManager.GetConfiguration().m_ConfigurationData.RenderPriority = renderPriorityComboBox.SelectedIndex;
				UiManager.GetConfiguration().SaveSettings();
				OctaneWrapper.SetRenderPriority(UiManager.GetConfiguration().m_ConfigurationData.RenderPriority);
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("renderPriorityComboBox_SelectedIndexChanged", ex);
			}
		}

		/// <summary>
		/// ProxyForm is modal. After it closes, the proxy button and the selection materials combo
		/// are rebuilt to reflect any proxy change.
		/// </summary>
		private void proxyButton_Click(object sender, EventArgs e)
		{
			try
			{
				new ProxyForm().ShowDialog();
				ProxyManager.SetupProxyButton();
				HostManager.PopulateSelectionMaterialsComboBox();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("proxyButton_Click", ex);
			}
		}

		private void viewNodeGraphToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				OctaneWrapper.ShowGraphWindow();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("viewNodeGraphToolStripMenuItem_Click", ex);
			}
		}

		public void SelectMaterialTab()
		{
			tabControl1.SelectedTab = materialsTabPage;
		}

		private void favouritesComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			MaterialManager.LoadFromFavourites();
		}

		private void saveAsFavouriteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MaterialManager.MenuCommand_SaveAsFavourite();
		}

		private void loadBackgroundImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RenderManager.MenuCommand_LoadBackgroundImage();
		}

		private void copyProxyButton_Click(object sender, EventArgs e)
		{
			try
			{
				ProxyManager.CopyProxyInfo();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("copyProxyButton_Click", ex);
			}
		}

		private void pasteProxyButton_Click(object sender, EventArgs e)
		{
			try
			{
				ProxyManager.PasteProxyInfo();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("pasteProxyButton_Click", ex);
			}
		}

		private void exportSceneToOCSToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.MessageBox.Show("Export to OCS is not available in the demo version of the plugin", "Error");
		}

		private void button1_Click(object sender, EventArgs e)
		{
			OctaneWrapper.OpenOctaneNetworkPreferences();
		}

		private void replicateProxyButton_Click(object sender, EventArgs e)
		{
			try
			{
				ProxyManager.ReplicateProxyInfo();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("replicateProxyButton_Click", ex);
			}
		}

		private void importMaterialFromORBXToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_LoadMaterialFromORBX(false);
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("replicateProxyButton_Click", ex);
			}
		}

		private void importMaterialFromLocalDbToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_LoadMaterialFromORBX(true);
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("importMaterialFromLocalDbToolStripMenuItem_Click", ex);
			}
		}

		private void exportMaterialToLocalDbToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_ExportMaterialToORBX();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("exportMaterialToLocalDbToolStripMenuItem_Click", ex);
			}
		}

		/// <summary>
		/// Uses the same "Cancel" text-as-state pattern. The export first asks for an .ocs or .orbx
		/// file name.
		/// </summary>
		private void exportAnimationButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (exportAnimationButton.Text == "Cancel")
				{
					HostManager.m_AnimationCancelled = true;
					exportAnimationButton.Text = "Export Walkthrough to OCS/ORBX";
					exportAnimationButton.ForeColor = animateSunStudyButton.ForeColor;
					System.Windows.Forms.MessageBox.Show("Walkthrough Export Cancelled");
				}
				else
				{
					SaveFileDialog saveFileDialog = new SaveFileDialog();
					saveFileDialog.Filter = "OCS|*.ocs|ORBX|*.orbx";
					saveFileDialog.Title = "Save Walkthrough Animation";
					saveFileDialog.ShowDialog();

					// The ShowDialog result is not checked. An empty FileName, as after cancelling
					// a fresh dialog, ends the export before the button changes state.
					if (saveFileDialog.FileName == "")
						return;

					exportAnimationButton.Text = "Cancel";
					exportAnimationButton.ForeColor = System.Drawing.Color.Red;

					System.Windows.Forms.MessageBox.Show("Animation rendering is not available in the demo version of the plugin");

					if (exportAnimationButton.Text == "Cancel")
					{
						exportAnimationButton.Text = "Export Walkthrough to OCS/ORBX";
						exportAnimationButton.ForeColor = animateSunStudyButton.ForeColor;
						System.Windows.Forms.MessageBox.Show("Walkthrough Export Cancelled");
					}
				}
			}
			catch (Exception ex)
			{
				// On failure, the export button is restored and both animate buttons are enabled.
				UiManager.DisplayException("animateWalkthroughButton_Click", ex);
				exportAnimationButton.Text = "Export Walkthrough to OCS/ORBX";
				exportAnimationButton.ForeColor = animateSunStudyButton.ForeColor;
				animateWalkthroughButton.Enabled = true;
				animateSunStudyButton.Enabled = true;
			}
		}

		private void copyMaterialToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_CopyMaterialToClipboard();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("exportMaterialToLocalDbToolStripMenuItem_Click", ex);
			}
		}

		private void pasteMaterialFromClipboardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				MaterialManager.MenuCommand_PasteMaterialFromClipboard();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("pasteMaterialFromClipboardToolStripMenuItem_Click", ex);
			}
		}

		private void applyOutOfCoreSettingsButton_Click(object sender, EventArgs e)
		{
			// With the box unchecked, out-of-core is disabled and the text boxes are ignored.
			if (outOfCoreEnabledCheckBox.Checked)
			{
				OutOfCoreMemoryUsage outOfCoreMemoryUsage = new OutOfCoreMemoryUsage();
				OctaneWrapper.GetOutOfCoreMemoryUsage(ref outOfCoreMemoryUsage);

				// If the text is empty, not a number or negative, ulong.Parse throws, the empty
				// catch swallows it, and the value fetched from the wrapper, in bytes, is kept in
				// GB and MB as the tab shows it.
				ulong limitGb = outOfCoreMemoryUsage.maxOutOfCore / 1024 / 1024 / 1024;
				try
				{
					limitGb = ulong.Parse(outOfCoreLimitTextBox.Text);
				}
				catch (Exception)
				{
				}

				ulong headroomMb = OctaneWrapper.GetOutOfCoreGpuHeadroom() / 1024 / 1024;
				try
				{
					headroomMb = ulong.Parse(outOfCoreHeadroomTextBox.Text);
				}
				catch (Exception)
				{
				}

				// The GB and MB inputs are converted back to bytes: 8 GB gives 8589934592, and 512
				// MB gives 536870912. Both are ulong, so negative text cannot reach this point.
				OctaneWrapper.SetOutOfCoreEnabled(limitGb * 1024 * 1024 * 1024, headroomMb * 1024 * 1024);
				return;
			}
			OctaneWrapper.DisableOutOfCore();
		}

		private void copyCameraToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.MessageBox.Show("Copy to Clipboard is not available in the demo version of the plugin");
		}

		private void helpButton_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://render.example/universe.php#46OctaneRender%20for%20Revit");
		}

		/// <summary>
		/// Requires an open viewport and UiManager.IsCameraLocked(). An empty clipboard, a missing
		/// camera node, or a string Octane cannot load ends the paste without a message.
		/// </summary>
		private void pasteCameraFromClipboardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!UiManager.IsViewportOpen())
			{
				System.Windows.Forms.MessageBox.Show("The Viewport must be open in order to paste the Octane Camera from the clipboard");
				return;
			}
			if (!UiManager.IsCameraLocked())
			{
				System.Windows.Forms.MessageBox.Show("Viewport Navigation must be enabled in order to paste the Octane Camera from the clipboard");
				return;
			}

			Node cameraNode = RenderManager.GetCurrentRenderTargetNode().GetChildNode("camera");
			if (cameraNode == null || cameraNode.m_OctaneApiNode == IntPtr.Zero)
				return;

			string cameraText = System.Windows.Clipboard.GetText();
			if (cameraText == "")
				return;

			IntPtr cameraApiNode = OctaneWrapper.LoadCameraFromString(cameraText);
			if (cameraApiNode == IntPtr.Zero)
				return;

			Node newCameraNode = Node.CreateNodesFromOctaneApiNodes(cameraApiNode, "camera", cameraNode.m_Parent);
			// Walks the parent's child list to its end and clears the predecessor's next link,
			// cutting the final entry off the list before ReplaceNode puts the new camera in place
			// of the old one.
			for (Node child = newCameraNode.m_Parent.m_FirstChild; child != null; child = child.m_NextSibling)
			{
				if (child.m_NextSibling == null)
				{
					child.m_PreviousSibling.m_NextSibling = null;
					break;
				}
			}
			// After the swap, the change manager is updated so Octane sees the new camera, and the
			// settings tree is rebuilt from the node graph.
			Node.ReplaceNode(cameraNode, newCameraNode);
			RenderManager.UpdateChangeManager(false);
			ViewManager.RecreateTree();
		}

		private void purgeAllOctaneDataToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Application.thisApp.PurgeOctaneData();
			}
			catch (Exception ex)
			{
				UiManager.DisplayException("purgeAllOctaneDataToolStripMenuItem_Click", ex);
			}
		}

		private void activationTabPage_Click(object sender, EventArgs e)
		{
		}

		private void label24_Click_1(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// components owns the two context menus, which were created with it as their container, so
		/// disposing it disposes them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-style layout: creates every control, sets positions and texts, wires event
		/// handlers and fills the five tabs and two context menus. Layout is suspended while
		/// controls are added and resumed at the end. The constructor must call it before touching
		/// any control field.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupForm));
			this.btnExit = new System.Windows.Forms.Button();
			this.SettingsOpenViewportButton = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.setupTabPage = new System.Windows.Forms.TabPage();
			this.groupBoxSettings = new System.Windows.Forms.GroupBox();
			this.settingsTreeView = new System.Windows.Forms.TreeView();
			this.materialsTabPage = new System.Windows.Forms.TabPage();
			this.replicateProxyButton = new System.Windows.Forms.Button();
			this.pasteProxyButton = new System.Windows.Forms.Button();
			this.copyProxyButton = new System.Windows.Forms.Button();
			this.favouritesLabel = new System.Windows.Forms.Label();
			this.favouritesComboBox = new System.Windows.Forms.ComboBox();
			this.proxyButton = new System.Windows.Forms.Button();
			this.proxyLabel = new System.Windows.Forms.Label();
			this.sceneMaterialsComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.selectionMaterialsComboBox = new System.Windows.Forms.ComboBox();
			this.groupBoxMaterials = new System.Windows.Forms.GroupBox();
			this.materialTreeView = new System.Windows.Forms.TreeView();
			this.animationTabPage = new System.Windows.Forms.TabPage();
			this.startAtCurrentFrameCheckBox = new System.Windows.Forms.CheckBox();
			this.label23 = new System.Windows.Forms.Label();
			this.endFrameTextBox = new System.Windows.Forms.TextBox();
			this.label22 = new System.Windows.Forms.Label();
			this.exportAnimationButton = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.shutterSpeedTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.animateWalkthroughButton = new System.Windows.Forms.Button();
			this.animationPrefixTextBox = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.animateSunStudyButton = new System.Windows.Forms.Button();
			this.animationOutputFolderButton = new System.Windows.Forms.Button();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.cudaDevicesTabPage = new System.Windows.Forms.TabPage();
			this.applyOutOfCoreSettingsButton = new System.Windows.Forms.Button();
			this.outOfCoreLimitTextBox = new System.Windows.Forms.TextBox();
			this.outOfCoreLimitLabel = new System.Windows.Forms.Label();
			this.outOfCoreHeadroomTextBox = new System.Windows.Forms.TextBox();
			this.outOfCoreHeadroomLabel = new System.Windows.Forms.Label();
			this.outOfCoreEnabledLabel = new System.Windows.Forms.Label();
			this.outOfCoreEnabledCheckBox = new System.Windows.Forms.CheckBox();
			this.label21 = new System.Windows.Forms.Label();
			this.networkRenderStatusLabel = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.renderPriorityComboBox = new System.Windows.Forms.ComboBox();
			this.label20 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel8 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel7 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel6 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel5 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel4 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel3 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel2 = new System.Windows.Forms.Label();
			this.cudaPriorityCheckBox8 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox7 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox6 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox5 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox3 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox4 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox2 = new System.Windows.Forms.CheckBox();
			this.cudaPriorityCheckBox1 = new System.Windows.Forms.CheckBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.cudaDeviceLabel1 = new System.Windows.Forms.Label();
			this.cudaErrorsButton = new System.Windows.Forms.Button();
			this.cudaDeviceCheckBox8 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox7 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox6 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox5 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox3 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox4 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox2 = new System.Windows.Forms.CheckBox();
			this.cudaDeviceCheckBox1 = new System.Windows.Forms.CheckBox();
			this.cudaDevicesResetButton = new System.Windows.Forms.Button();
			this.cudaDevicesApplyButton = new System.Windows.Forms.Button();
			this.activationTabPage = new System.Windows.Forms.TabPage();
			this.subscriptionStatusLabel = new System.Windows.Forms.Label();
			this.releaseNumberLabel = new System.Windows.Forms.Label();
			this.activationStatusLabel = new System.Windows.Forms.Label();
			this.activationLabel2 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.activationLabel1 = new System.Windows.Forms.Label();
			this.deactivateButton = new System.Windows.Forms.Button();
			this.activateButton = new System.Windows.Forms.Button();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.usernameTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.contextMenuStripSettings = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.saveAsDeafultToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.loadFromDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportRendertargetSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importRendertargetSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveRendertargetToViewToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteRendertargetFromViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadBackgroundImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewNodeGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportSceneToOCSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyCameraToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteCameraFromClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.purgeAllOctaneDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStripMaterials = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.liveDBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reconvertFromRevitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsDeafultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadFromDeafultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsFavouriteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAllSceneMaterialsToDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importMaterialFromORBXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importMaterialFromLocalDbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportMaterialToLocalDbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyMaterialToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteMaterialFromClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusLabel = new System.Windows.Forms.Label();
			this.ConfigurationButton = new System.Windows.Forms.Button();
			this.resolutionLockCheckBox = new System.Windows.Forms.CheckBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.setupTabPage.SuspendLayout();
			this.materialsTabPage.SuspendLayout();
			this.animationTabPage.SuspendLayout();
			this.cudaDevicesTabPage.SuspendLayout();
			this.activationTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.contextMenuStripSettings.SuspendLayout();
			this.contextMenuStripMaterials.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnExit
			// 
			this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnExit.Location = new System.Drawing.Point(290, 509);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(37, 23);
			this.btnExit.TabIndex = 5;
			this.btnExit.TabStop = false;
			this.btnExit.Text = "Exit";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// SettingsOpenViewportButton
			// 
			this.SettingsOpenViewportButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.SettingsOpenViewportButton.Location = new System.Drawing.Point(7, 509);
			this.SettingsOpenViewportButton.Name = "SettingsOpenViewportButton";
			this.SettingsOpenViewportButton.Size = new System.Drawing.Size(89, 23);
			this.SettingsOpenViewportButton.TabIndex = 1;
			this.SettingsOpenViewportButton.TabStop = false;
			this.SettingsOpenViewportButton.Text = "Open Viewport";
			this.SettingsOpenViewportButton.UseVisualStyleBackColor = true;
			this.SettingsOpenViewportButton.Click += new System.EventHandler(this.SettingsOpenViewportButton_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.tabControl1.Controls.Add(this.setupTabPage);
			this.tabControl1.Controls.Add(this.materialsTabPage);
			this.tabControl1.Controls.Add(this.animationTabPage);
			this.tabControl1.Controls.Add(this.cudaDevicesTabPage);
			this.tabControl1.Controls.Add(this.activationTabPage);
			this.tabControl1.Location = new System.Drawing.Point(12, 63);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(318, 440);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.TabStop = false;
			// 
			// setupTabPage
			// 
			this.setupTabPage.BackColor = System.Drawing.Color.WhiteSmoke;
			this.setupTabPage.Controls.Add(this.groupBoxSettings);
			this.setupTabPage.Controls.Add(this.settingsTreeView);
			this.setupTabPage.Location = new System.Drawing.Point(4, 22);
			this.setupTabPage.Name = "setupTabPage";
			this.setupTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.setupTabPage.Size = new System.Drawing.Size(310, 414);
			this.setupTabPage.TabIndex = 1;
			this.setupTabPage.Text = "Settings";
			// 
			// groupBoxSettings
			// 
			this.groupBoxSettings.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.groupBoxSettings.Location = new System.Drawing.Point(6, 289);
			this.groupBoxSettings.Name = "groupBoxSettings";
			this.groupBoxSettings.Size = new System.Drawing.Size(298, 119);
			this.groupBoxSettings.TabIndex = 0;
			this.groupBoxSettings.TabStop = false;
			this.groupBoxSettings.Text = "Node Parameters";
			// 
			// settingsTreeView
			// 
			this.settingsTreeView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.settingsTreeView.HideSelection = false;
			this.settingsTreeView.Location = new System.Drawing.Point(6, 6);
			this.settingsTreeView.Name = "settingsTreeView";
			this.settingsTreeView.ShowNodeToolTips = true;
			this.settingsTreeView.Size = new System.Drawing.Size(298, 277);
			this.settingsTreeView.TabIndex = 1;
			this.settingsTreeView.TabStop = false;
			this.settingsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			this.settingsTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1MouseUp);
			// 
			// materialsTabPage
			// 
			this.materialsTabPage.BackColor = System.Drawing.Color.WhiteSmoke;
			this.materialsTabPage.Controls.Add(this.replicateProxyButton);
			this.materialsTabPage.Controls.Add(this.pasteProxyButton);
			this.materialsTabPage.Controls.Add(this.copyProxyButton);
			this.materialsTabPage.Controls.Add(this.favouritesLabel);
			this.materialsTabPage.Controls.Add(this.favouritesComboBox);
			this.materialsTabPage.Controls.Add(this.proxyButton);
			this.materialsTabPage.Controls.Add(this.proxyLabel);
			this.materialsTabPage.Controls.Add(this.sceneMaterialsComboBox);
			this.materialsTabPage.Controls.Add(this.label2);
			this.materialsTabPage.Controls.Add(this.label10);
			this.materialsTabPage.Controls.Add(this.selectionMaterialsComboBox);
			this.materialsTabPage.Controls.Add(this.groupBoxMaterials);
			this.materialsTabPage.Controls.Add(this.materialTreeView);
			this.materialsTabPage.Location = new System.Drawing.Point(4, 22);
			this.materialsTabPage.Name = "materialsTabPage";
			this.materialsTabPage.Size = new System.Drawing.Size(310, 414);
			this.materialsTabPage.TabIndex = 2;
			this.materialsTabPage.Text = "Materials";
			// 
			// replicateProxyButton
			// 
			this.replicateProxyButton.Location = new System.Drawing.Point(281, 55);
			this.replicateProxyButton.Name = "replicateProxyButton";
			this.replicateProxyButton.Size = new System.Drawing.Size(23, 23);
			this.replicateProxyButton.TabIndex = 15;
			this.replicateProxyButton.Text = "R";
			this.replicateProxyButton.UseVisualStyleBackColor = true;
			this.replicateProxyButton.Click += new System.EventHandler(this.replicateProxyButton_Click);
			// 
			// pasteProxyButton
			// 
			this.pasteProxyButton.Location = new System.Drawing.Point(255, 55);
			this.pasteProxyButton.Name = "pasteProxyButton";
			this.pasteProxyButton.Size = new System.Drawing.Size(23, 23);
			this.pasteProxyButton.TabIndex = 14;
			this.pasteProxyButton.Text = "P";
			this.pasteProxyButton.UseVisualStyleBackColor = true;
			this.pasteProxyButton.Click += new System.EventHandler(this.pasteProxyButton_Click);
			// 
			// copyProxyButton
			// 
			this.copyProxyButton.Location = new System.Drawing.Point(229, 55);
			this.copyProxyButton.Name = "copyProxyButton";
			this.copyProxyButton.Size = new System.Drawing.Size(23, 23);
			this.copyProxyButton.TabIndex = 13;
			this.copyProxyButton.Text = "C";
			this.copyProxyButton.UseVisualStyleBackColor = true;
			this.copyProxyButton.Click += new System.EventHandler(this.copyProxyButton_Click);
			// 
			// favouritesLabel
			// 
			this.favouritesLabel.AutoSize = true;
			this.favouritesLabel.Location = new System.Drawing.Point(2, 85);
			this.favouritesLabel.MaximumSize = new System.Drawing.Size(0, 12);
			this.favouritesLabel.Name = "favouritesLabel";
			this.favouritesLabel.Size = new System.Drawing.Size(59, 12);
			this.favouritesLabel.TabIndex = 12;
			this.favouritesLabel.Text = "Favourites:";
			// 
			// favouritesComboBox
			// 
			this.favouritesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.favouritesComboBox.FormattingEnabled = true;
			this.favouritesComboBox.Location = new System.Drawing.Point(107, 82);
			this.favouritesComboBox.Name = "favouritesComboBox";
			this.favouritesComboBox.Size = new System.Drawing.Size(197, 21);
			this.favouritesComboBox.TabIndex = 11;
			this.favouritesComboBox.SelectedIndexChanged += new System.EventHandler(this.favouritesComboBox_SelectedIndexChanged);
			// 
			// proxyButton
			// 
			this.proxyButton.Location = new System.Drawing.Point(107, 55);
			this.proxyButton.Name = "proxyButton";
			this.proxyButton.Size = new System.Drawing.Size(116, 23);
			this.proxyButton.TabIndex = 10;
			this.proxyButton.Text = "No Geometry Proxy";
			this.proxyButton.UseVisualStyleBackColor = true;
			this.proxyButton.Click += new System.EventHandler(this.proxyButton_Click);
			// 
			// proxyLabel
			// 
			this.proxyLabel.AutoSize = true;
			this.proxyLabel.Location = new System.Drawing.Point(3, 59);
			this.proxyLabel.MaximumSize = new System.Drawing.Size(0, 12);
			this.proxyLabel.Name = "proxyLabel";
			this.proxyLabel.Size = new System.Drawing.Size(54, 12);
			this.proxyLabel.TabIndex = 8;
			this.proxyLabel.Text = "Selection:";
			// 
			// sceneMaterialsComboBox
			// 
			this.sceneMaterialsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sceneMaterialsComboBox.FormattingEnabled = true;
			this.sceneMaterialsComboBox.Location = new System.Drawing.Point(107, 4);
			this.sceneMaterialsComboBox.Name = "sceneMaterialsComboBox";
			this.sceneMaterialsComboBox.Size = new System.Drawing.Size(197, 21);
			this.sceneMaterialsComboBox.TabIndex = 7;
			this.sceneMaterialsComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxSceneMaterials_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(2, 7);
			this.label2.MaximumSize = new System.Drawing.Size(0, 12);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(86, 12);
			this.label2.TabIndex = 6;
			this.label2.Text = "Scene Materials:";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(2, 33);
			this.label10.MaximumSize = new System.Drawing.Size(0, 12);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(99, 12);
			this.label10.TabIndex = 4;
			this.label10.Text = "Selection Materials:";
			// 
			// selectionMaterialsComboBox
			// 
			this.selectionMaterialsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selectionMaterialsComboBox.FormattingEnabled = true;
			this.selectionMaterialsComboBox.Location = new System.Drawing.Point(107, 30);
			this.selectionMaterialsComboBox.Name = "selectionMaterialsComboBox";
			this.selectionMaterialsComboBox.Size = new System.Drawing.Size(197, 21);
			this.selectionMaterialsComboBox.TabIndex = 3;
			this.selectionMaterialsComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectionMaterials_SelectedIndexChanged);
			// 
			// groupBoxMaterials
			// 
			this.groupBoxMaterials.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.groupBoxMaterials.Location = new System.Drawing.Point(3, 292);
			this.groupBoxMaterials.Name = "groupBoxMaterials";
			this.groupBoxMaterials.Size = new System.Drawing.Size(298, 119);
			this.groupBoxMaterials.TabIndex = 2;
			this.groupBoxMaterials.TabStop = false;
			this.groupBoxMaterials.Text = "Node Parameters";
			// 
			// materialTreeView
			// 
			this.materialTreeView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.materialTreeView.HideSelection = false;
			this.materialTreeView.Location = new System.Drawing.Point(6, 110);
			this.materialTreeView.Name = "materialTreeView";
			this.materialTreeView.ShowNodeToolTips = true;
			this.materialTreeView.Size = new System.Drawing.Size(298, 176);
			this.materialTreeView.TabIndex = 0;
			this.materialTreeView.TabStop = false;
			this.materialTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView2_AfterSelect);
			this.materialTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView2MouseUp);
			// 
			// animationTabPage
			// 
			this.animationTabPage.BackColor = System.Drawing.Color.WhiteSmoke;
			this.animationTabPage.Controls.Add(this.startAtCurrentFrameCheckBox);
			this.animationTabPage.Controls.Add(this.label23);
			this.animationTabPage.Controls.Add(this.endFrameTextBox);
			this.animationTabPage.Controls.Add(this.label22);
			this.animationTabPage.Controls.Add(this.exportAnimationButton);
			this.animationTabPage.Controls.Add(this.label9);
			this.animationTabPage.Controls.Add(this.shutterSpeedTextBox);
			this.animationTabPage.Controls.Add(this.label5);
			this.animationTabPage.Controls.Add(this.label14);
			this.animationTabPage.Controls.Add(this.animateWalkthroughButton);
			this.animationTabPage.Controls.Add(this.animationPrefixTextBox);
			this.animationTabPage.Controls.Add(this.label13);
			this.animationTabPage.Controls.Add(this.animateSunStudyButton);
			this.animationTabPage.Controls.Add(this.animationOutputFolderButton);
			this.animationTabPage.Controls.Add(this.label12);
			this.animationTabPage.Controls.Add(this.label11);
			this.animationTabPage.Controls.Add(this.label4);
			this.animationTabPage.Location = new System.Drawing.Point(4, 22);
			this.animationTabPage.Name = "animationTabPage";
			this.animationTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.animationTabPage.Size = new System.Drawing.Size(310, 414);
			this.animationTabPage.TabIndex = 3;
			this.animationTabPage.Text = "Animation";
			// 
			// startAtCurrentFrameCheckBox
			// 
			this.startAtCurrentFrameCheckBox.AutoSize = true;
			this.startAtCurrentFrameCheckBox.Location = new System.Drawing.Point(124, 254);
			this.startAtCurrentFrameCheckBox.Name = "startAtCurrentFrameCheckBox";
			this.startAtCurrentFrameCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.startAtCurrentFrameCheckBox.Size = new System.Drawing.Size(15, 14);
			this.startAtCurrentFrameCheckBox.TabIndex = 16;
			this.startAtCurrentFrameCheckBox.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.startAtCurrentFrameCheckBox.UseVisualStyleBackColor = true;
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(7, 254);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(113, 13);
			this.label23.TabIndex = 15;
			this.label23.Text = "Start at Current Frame:";
			// 
			// endFrameTextBox
			// 
			this.endFrameTextBox.Location = new System.Drawing.Point(214, 251);
			this.endFrameTextBox.Name = "endFrameTextBox";
			this.endFrameTextBox.Size = new System.Drawing.Size(79, 20);
			this.endFrameTextBox.TabIndex = 14;
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(147, 254);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(61, 13);
			this.label22.TabIndex = 13;
			this.label22.Text = "End Frame:";
			// 
			// exportAnimationButton
			// 
			this.exportAnimationButton.Location = new System.Drawing.Point(10, 317);
			this.exportAnimationButton.Name = "exportAnimationButton";
			this.exportAnimationButton.Size = new System.Drawing.Size(283, 23);
			this.exportAnimationButton.TabIndex = 12;
			this.exportAnimationButton.Text = "Export Walkthrough to OCS/ORBX";
			this.exportAnimationButton.UseVisualStyleBackColor = true;
			this.exportAnimationButton.Click += new System.EventHandler(this.exportAnimationButton_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(7, 369);
			this.label9.MaximumSize = new System.Drawing.Size(300, 0);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(289, 39);
			this.label9.TabIndex = 11;
			this.label9.Text = "Used to render camera motion blur in Walkthroughs.  Use 0 for no motion blur.  If not 0, the walkthough will be scanned prior to rendering to load the camera track.";
			// 
			// shutterSpeedTextBox
			// 
			this.shutterSpeedTextBox.Location = new System.Drawing.Point(113, 346);
			this.shutterSpeedTextBox.Name = "shutterSpeedTextBox";
			this.shutterSpeedTextBox.Size = new System.Drawing.Size(51, 20);
			this.shutterSpeedTextBox.TabIndex = 10;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(7, 349);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Shutter Speed (ms):";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(7, 69);
			this.label14.MaximumSize = new System.Drawing.Size(300, 0);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(297, 78);
			this.label14.TabIndex = 8;
			this.label14.Text = resources.GetString("label14.Text");
			// 
			// animateWalkthroughButton
			// 
			this.animateWalkthroughButton.Location = new System.Drawing.Point(158, 288);
			this.animateWalkthroughButton.Name = "animateWalkthroughButton";
			this.animateWalkthroughButton.Size = new System.Drawing.Size(135, 23);
			this.animateWalkthroughButton.TabIndex = 7;
			this.animateWalkthroughButton.Text = "Animate Walkthrough";
			this.animateWalkthroughButton.UseVisualStyleBackColor = true;
			this.animateWalkthroughButton.Click += new System.EventHandler(this.animateWalkthroughButton_Click);
			// 
			// animationPrefixTextBox
			// 
			this.animationPrefixTextBox.Location = new System.Drawing.Point(173, 224);
			this.animationPrefixTextBox.Name = "animationPrefixTextBox";
			this.animationPrefixTextBox.Size = new System.Drawing.Size(120, 20);
			this.animationPrefixTextBox.TabIndex = 6;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(7, 228);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(83, 13);
			this.label13.TabIndex = 5;
			this.label13.Text = "File Save Prefix:";
			// 
			// animateSunStudyButton
			// 
			this.animateSunStudyButton.Location = new System.Drawing.Point(10, 288);
			this.animateSunStudyButton.Name = "animateSunStudyButton";
			this.animateSunStudyButton.Size = new System.Drawing.Size(129, 23);
			this.animateSunStudyButton.TabIndex = 4;
			this.animateSunStudyButton.Text = "Animate Sun Study";
			this.animateSunStudyButton.UseVisualStyleBackColor = true;
			this.animateSunStudyButton.Click += new System.EventHandler(this.AnimateSunStudyButton_Click);
			// 
			// animationOutputFolderButton
			// 
			this.animationOutputFolderButton.Location = new System.Drawing.Point(102, 195);
			this.animationOutputFolderButton.Name = "animationOutputFolderButton";
			this.animationOutputFolderButton.Size = new System.Drawing.Size(191, 23);
			this.animationOutputFolderButton.TabIndex = 3;
			this.animationOutputFolderButton.UseVisualStyleBackColor = true;
			this.animationOutputFolderButton.Click += new System.EventHandler(this.animationOutputFolderButton_Click);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(7, 157);
			this.label12.MaximumSize = new System.Drawing.Size(300, 0);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(286, 26);
			this.label12.TabIndex = 2;
			this.label12.Text = "Each frame of the animation will be saved when the render reaches the current \"rendertarget\"->\"maxsamples\" setting.";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(7, 200);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(74, 13);
			this.label11.TabIndex = 1;
			this.label11.Text = "Output Folder:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(7, 7);
			this.label4.MaximumSize = new System.Drawing.Size(300, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(291, 52);
			this.label4.TabIndex = 0;
			this.label4.Text = resources.GetString("label4.Text");
			// 
			// cudaDevicesTabPage
			// 
			this.cudaDevicesTabPage.BackColor = System.Drawing.Color.WhiteSmoke;
			this.cudaDevicesTabPage.Controls.Add(this.applyOutOfCoreSettingsButton);
			this.cudaDevicesTabPage.Controls.Add(this.outOfCoreLimitTextBox);
			this.cudaDevicesTabPage.Controls.Add(this.outOfCoreLimitLabel);
			this.cudaDevicesTabPage.Controls.Add(this.outOfCoreHeadroomTextBox);
			this.cudaDevicesTabPage.Controls.Add(this.outOfCoreHeadroomLabel);
			this.cudaDevicesTabPage.Controls.Add(this.outOfCoreEnabledLabel);
			this.cudaDevicesTabPage.Controls.Add(this.outOfCoreEnabledCheckBox);
			this.cudaDevicesTabPage.Controls.Add(this.label21);
			this.cudaDevicesTabPage.Controls.Add(this.networkRenderStatusLabel);
			this.cudaDevicesTabPage.Controls.Add(this.button1);
			this.cudaDevicesTabPage.Controls.Add(this.renderPriorityComboBox);
			this.cudaDevicesTabPage.Controls.Add(this.label20);
			this.cudaDevicesTabPage.Controls.Add(this.label19);
			this.cudaDevicesTabPage.Controls.Add(this.label18);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel8);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel7);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel6);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel5);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel4);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel3);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel2);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox8);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox7);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox6);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox5);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox3);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox4);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox2);
			this.cudaDevicesTabPage.Controls.Add(this.cudaPriorityCheckBox1);
			this.cudaDevicesTabPage.Controls.Add(this.label17);
			this.cudaDevicesTabPage.Controls.Add(this.label16);
			this.cudaDevicesTabPage.Controls.Add(this.label15);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceLabel1);
			this.cudaDevicesTabPage.Controls.Add(this.cudaErrorsButton);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox8);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox7);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox6);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox5);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox3);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox4);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox2);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDeviceCheckBox1);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDevicesResetButton);
			this.cudaDevicesTabPage.Controls.Add(this.cudaDevicesApplyButton);
			this.cudaDevicesTabPage.Location = new System.Drawing.Point(4, 22);
			this.cudaDevicesTabPage.Name = "cudaDevicesTabPage";
			this.cudaDevicesTabPage.Size = new System.Drawing.Size(310, 414);
			this.cudaDevicesTabPage.TabIndex = 4;
			this.cudaDevicesTabPage.Text = "Cuda Devices";
			// 
			// applyOutOfCoreSettingsButton
			// 
			this.applyOutOfCoreSettingsButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.applyOutOfCoreSettingsButton.AutoSize = true;
			this.applyOutOfCoreSettingsButton.Location = new System.Drawing.Point(89, 386);
			this.applyOutOfCoreSettingsButton.Name = "applyOutOfCoreSettingsButton";
			this.applyOutOfCoreSettingsButton.Size = new System.Drawing.Size(143, 23);
			this.applyOutOfCoreSettingsButton.TabIndex = 51;
			this.applyOutOfCoreSettingsButton.Text = "Apply Out Of Core Settings";
			this.applyOutOfCoreSettingsButton.UseVisualStyleBackColor = true;
			this.applyOutOfCoreSettingsButton.Click += new System.EventHandler(this.applyOutOfCoreSettingsButton_Click);
			// 
			// outOfCoreLimitTextBox
			// 
			this.outOfCoreLimitTextBox.Location = new System.Drawing.Point(251, 364);
			this.outOfCoreLimitTextBox.Name = "outOfCoreLimitTextBox";
			this.outOfCoreLimitTextBox.Size = new System.Drawing.Size(49, 20);
			this.outOfCoreLimitTextBox.TabIndex = 50;
			// 
			// outOfCoreLimitLabel
			// 
			this.outOfCoreLimitLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.outOfCoreLimitLabel.AutoSize = true;
			this.outOfCoreLimitLabel.Location = new System.Drawing.Point(134, 367);
			this.outOfCoreLimitLabel.Name = "outOfCoreLimitLabel";
			this.outOfCoreLimitLabel.Size = new System.Drawing.Size(113, 13);
			this.outOfCoreLimitLabel.TabIndex = 49;
			this.outOfCoreLimitLabel.Text = "RAM Usage Limit (GB)";
			// 
			// outOfCoreHeadroomTextBox
			// 
			this.outOfCoreHeadroomTextBox.Location = new System.Drawing.Point(251, 341);
			this.outOfCoreHeadroomTextBox.Name = "outOfCoreHeadroomTextBox";
			this.outOfCoreHeadroomTextBox.Size = new System.Drawing.Size(49, 20);
			this.outOfCoreHeadroomTextBox.TabIndex = 48;
			// 
			// outOfCoreHeadroomLabel
			// 
			this.outOfCoreHeadroomLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.outOfCoreHeadroomLabel.AutoSize = true;
			this.outOfCoreHeadroomLabel.Location = new System.Drawing.Point(134, 343);
			this.outOfCoreHeadroomLabel.Name = "outOfCoreHeadroomLabel";
			this.outOfCoreHeadroomLabel.Size = new System.Drawing.Size(115, 13);
			this.outOfCoreHeadroomLabel.TabIndex = 47;
			this.outOfCoreHeadroomLabel.Text = "GPU Head Room (MB)";
			// 
			// outOfCoreEnabledLabel
			// 
			this.outOfCoreEnabledLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.outOfCoreEnabledLabel.AutoSize = true;
			this.outOfCoreEnabledLabel.Location = new System.Drawing.Point(7, 343);
			this.outOfCoreEnabledLabel.Name = "outOfCoreEnabledLabel";
			this.outOfCoreEnabledLabel.Size = new System.Drawing.Size(103, 13);
			this.outOfCoreEnabledLabel.TabIndex = 46;
			this.outOfCoreEnabledLabel.Text = "Out of Core Enabled";
			// 
			// outOfCoreEnabledCheckBox
			// 
			this.outOfCoreEnabledCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.outOfCoreEnabledCheckBox.AutoSize = true;
			this.outOfCoreEnabledCheckBox.Location = new System.Drawing.Point(115, 343);
			this.outOfCoreEnabledCheckBox.Name = "outOfCoreEnabledCheckBox";
			this.outOfCoreEnabledCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.outOfCoreEnabledCheckBox.Size = new System.Drawing.Size(15, 14);
			this.outOfCoreEnabledCheckBox.TabIndex = 45;
			this.outOfCoreEnabledCheckBox.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.outOfCoreEnabledCheckBox.UseVisualStyleBackColor = true;
			// 
			// label21
			// 
			this.label21.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(10, 370);
			this.label21.MaximumSize = new System.Drawing.Size(300, 0);
			this.label21.MinimumSize = new System.Drawing.Size(300, 0);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(300, 13);
			this.label21.TabIndex = 44;
			this.label21.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// networkRenderStatusLabel
			// 
			this.networkRenderStatusLabel.AutoSize = true;
			this.networkRenderStatusLabel.Location = new System.Drawing.Point(15, 372);
			this.networkRenderStatusLabel.MaximumSize = new System.Drawing.Size(300, 0);
			this.networkRenderStatusLabel.MinimumSize = new System.Drawing.Size(280, 0);
			this.networkRenderStatusLabel.Name = "networkRenderStatusLabel";
			this.networkRenderStatusLabel.Size = new System.Drawing.Size(280, 13);
			this.networkRenderStatusLabel.TabIndex = 36;
			this.networkRenderStatusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(100, 310);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(111, 23);
			this.button1.TabIndex = 35;
			this.button1.Text = "Network Rendering";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// renderPriorityComboBox
			// 
			this.renderPriorityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.renderPriorityComboBox.FormattingEnabled = true;
			this.renderPriorityComboBox.Items.AddRange(new object[] {
			"Low",
			"Medium",
			"High"});
			this.renderPriorityComboBox.Location = new System.Drawing.Point(118, 178);
			this.renderPriorityComboBox.Name = "renderPriorityComboBox";
			this.renderPriorityComboBox.Size = new System.Drawing.Size(175, 21);
			this.renderPriorityComboBox.TabIndex = 34;
			this.renderPriorityComboBox.SelectedIndexChanged += new System.EventHandler(this.renderPriorityComboBox_SelectedIndexChanged);
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(22, 181);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(79, 13);
			this.label20.TabIndex = 33;
			this.label20.Text = "Render Priority:";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(8, 277);
			this.label19.MaximumSize = new System.Drawing.Size(300, 0);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(296, 26);
			this.label19.TabIndex = 32;
			this.label19.Text = "If you have one card being used as both display adapter and for rendering, set a low priority for it.";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(8, 234);
			this.label18.MaximumSize = new System.Drawing.Size(300, 0);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(299, 39);
			this.label18.TabIndex = 31;
			this.label18.Text = "Tick 'Use Priority' for any devices which you want to manually set the priority for.  Then set the render priority for all the devices in the 'Render Priority' popup.";
			// 
			// cudaDeviceLabel8
			// 
			this.cudaDeviceLabel8.Location = new System.Drawing.Point(22, 157);
			this.cudaDeviceLabel8.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel8.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel8.Name = "cudaDeviceLabel8";
			this.cudaDeviceLabel8.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel8.TabIndex = 30;
			this.cudaDeviceLabel8.Text = "Not Available";
			// 
			// cudaDeviceLabel7
			// 
			this.cudaDeviceLabel7.Location = new System.Drawing.Point(22, 140);
			this.cudaDeviceLabel7.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel7.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel7.Name = "cudaDeviceLabel7";
			this.cudaDeviceLabel7.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel7.TabIndex = 29;
			this.cudaDeviceLabel7.Text = "Not Available";
			// 
			// cudaDeviceLabel6
			// 
			this.cudaDeviceLabel6.Location = new System.Drawing.Point(22, 123);
			this.cudaDeviceLabel6.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel6.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel6.Name = "cudaDeviceLabel6";
			this.cudaDeviceLabel6.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel6.TabIndex = 28;
			this.cudaDeviceLabel6.Text = "Not Available";
			// 
			// cudaDeviceLabel5
			// 
			this.cudaDeviceLabel5.Location = new System.Drawing.Point(22, 106);
			this.cudaDeviceLabel5.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel5.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel5.Name = "cudaDeviceLabel5";
			this.cudaDeviceLabel5.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel5.TabIndex = 27;
			this.cudaDeviceLabel5.Text = "Not Available";
			// 
			// cudaDeviceLabel4
			// 
			this.cudaDeviceLabel4.Location = new System.Drawing.Point(22, 89);
			this.cudaDeviceLabel4.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel4.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel4.Name = "cudaDeviceLabel4";
			this.cudaDeviceLabel4.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel4.TabIndex = 26;
			this.cudaDeviceLabel4.Text = "Not Available";
			// 
			// cudaDeviceLabel3
			// 
			this.cudaDeviceLabel3.Location = new System.Drawing.Point(22, 72);
			this.cudaDeviceLabel3.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel3.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel3.Name = "cudaDeviceLabel3";
			this.cudaDeviceLabel3.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel3.TabIndex = 25;
			this.cudaDeviceLabel3.Text = "Not Available";
			// 
			// cudaDeviceLabel2
			// 
			this.cudaDeviceLabel2.Location = new System.Drawing.Point(22, 55);
			this.cudaDeviceLabel2.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel2.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel2.Name = "cudaDeviceLabel2";
			this.cudaDeviceLabel2.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel2.TabIndex = 24;
			this.cudaDeviceLabel2.Text = "Not Available";
			// 
			// cudaPriorityCheckBox8
			// 
			this.cudaPriorityCheckBox8.AutoSize = true;
			this.cudaPriorityCheckBox8.Enabled = false;
			this.cudaPriorityCheckBox8.Location = new System.Drawing.Point(278, 156);
			this.cudaPriorityCheckBox8.Name = "cudaPriorityCheckBox8";
			this.cudaPriorityCheckBox8.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox8.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox8.TabIndex = 23;
			this.cudaPriorityCheckBox8.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox8.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox7
			// 
			this.cudaPriorityCheckBox7.AutoSize = true;
			this.cudaPriorityCheckBox7.Enabled = false;
			this.cudaPriorityCheckBox7.Location = new System.Drawing.Point(278, 139);
			this.cudaPriorityCheckBox7.Name = "cudaPriorityCheckBox7";
			this.cudaPriorityCheckBox7.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox7.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox7.TabIndex = 22;
			this.cudaPriorityCheckBox7.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox7.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox6
			// 
			this.cudaPriorityCheckBox6.AutoSize = true;
			this.cudaPriorityCheckBox6.Enabled = false;
			this.cudaPriorityCheckBox6.Location = new System.Drawing.Point(278, 122);
			this.cudaPriorityCheckBox6.Name = "cudaPriorityCheckBox6";
			this.cudaPriorityCheckBox6.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox6.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox6.TabIndex = 21;
			this.cudaPriorityCheckBox6.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox6.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox5
			// 
			this.cudaPriorityCheckBox5.AutoSize = true;
			this.cudaPriorityCheckBox5.Enabled = false;
			this.cudaPriorityCheckBox5.Location = new System.Drawing.Point(278, 105);
			this.cudaPriorityCheckBox5.Name = "cudaPriorityCheckBox5";
			this.cudaPriorityCheckBox5.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox5.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox5.TabIndex = 20;
			this.cudaPriorityCheckBox5.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox5.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox3
			// 
			this.cudaPriorityCheckBox3.AutoSize = true;
			this.cudaPriorityCheckBox3.Enabled = false;
			this.cudaPriorityCheckBox3.Location = new System.Drawing.Point(278, 71);
			this.cudaPriorityCheckBox3.Name = "cudaPriorityCheckBox3";
			this.cudaPriorityCheckBox3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox3.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox3.TabIndex = 19;
			this.cudaPriorityCheckBox3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox3.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox4
			// 
			this.cudaPriorityCheckBox4.AutoSize = true;
			this.cudaPriorityCheckBox4.Enabled = false;
			this.cudaPriorityCheckBox4.Location = new System.Drawing.Point(278, 88);
			this.cudaPriorityCheckBox4.Name = "cudaPriorityCheckBox4";
			this.cudaPriorityCheckBox4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox4.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox4.TabIndex = 18;
			this.cudaPriorityCheckBox4.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox4.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox2
			// 
			this.cudaPriorityCheckBox2.AutoSize = true;
			this.cudaPriorityCheckBox2.Enabled = false;
			this.cudaPriorityCheckBox2.Location = new System.Drawing.Point(278, 54);
			this.cudaPriorityCheckBox2.Name = "cudaPriorityCheckBox2";
			this.cudaPriorityCheckBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox2.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox2.TabIndex = 17;
			this.cudaPriorityCheckBox2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox2.UseVisualStyleBackColor = true;
			// 
			// cudaPriorityCheckBox1
			// 
			this.cudaPriorityCheckBox1.AutoSize = true;
			this.cudaPriorityCheckBox1.Location = new System.Drawing.Point(278, 37);
			this.cudaPriorityCheckBox1.Name = "cudaPriorityCheckBox1";
			this.cudaPriorityCheckBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaPriorityCheckBox1.Size = new System.Drawing.Size(15, 14);
			this.cudaPriorityCheckBox1.TabIndex = 16;
			this.cudaPriorityCheckBox1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaPriorityCheckBox1.UseVisualStyleBackColor = true;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(267, 20);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(38, 13);
			this.label17.TabIndex = 15;
			this.label17.Text = "Priority";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(271, 6);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(26, 13);
			this.label16.TabIndex = 14;
			this.label16.Text = "Use";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(227, 20);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(37, 13);
			this.label15.TabIndex = 13;
			this.label15.Text = "Active";
			// 
			// cudaDeviceLabel1
			// 
			this.cudaDeviceLabel1.Location = new System.Drawing.Point(22, 38);
			this.cudaDeviceLabel1.MaximumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel1.MinimumSize = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel1.Name = "cudaDeviceLabel1";
			this.cudaDeviceLabel1.Size = new System.Drawing.Size(180, 13);
			this.cudaDeviceLabel1.TabIndex = 12;
			this.cudaDeviceLabel1.Text = "Not Available";
			// 
			// cudaErrorsButton
			// 
			this.cudaErrorsButton.Location = new System.Drawing.Point(211, 206);
			this.cudaErrorsButton.Name = "cudaErrorsButton";
			this.cudaErrorsButton.Size = new System.Drawing.Size(75, 23);
			this.cudaErrorsButton.TabIndex = 11;
			this.cudaErrorsButton.Text = "Octane Log";
			this.cudaErrorsButton.UseVisualStyleBackColor = true;
			this.cudaErrorsButton.Click += new System.EventHandler(this.cudaErrorsButton_Click);
			// 
			// cudaDeviceCheckBox8
			// 
			this.cudaDeviceCheckBox8.AutoSize = true;
			this.cudaDeviceCheckBox8.Enabled = false;
			this.cudaDeviceCheckBox8.Location = new System.Drawing.Point(239, 156);
			this.cudaDeviceCheckBox8.Name = "cudaDeviceCheckBox8";
			this.cudaDeviceCheckBox8.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox8.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox8.TabIndex = 10;
			this.cudaDeviceCheckBox8.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox8.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox7
			// 
			this.cudaDeviceCheckBox7.AutoSize = true;
			this.cudaDeviceCheckBox7.Enabled = false;
			this.cudaDeviceCheckBox7.Location = new System.Drawing.Point(239, 139);
			this.cudaDeviceCheckBox7.Name = "cudaDeviceCheckBox7";
			this.cudaDeviceCheckBox7.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox7.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox7.TabIndex = 9;
			this.cudaDeviceCheckBox7.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox7.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox6
			// 
			this.cudaDeviceCheckBox6.AutoSize = true;
			this.cudaDeviceCheckBox6.Enabled = false;
			this.cudaDeviceCheckBox6.Location = new System.Drawing.Point(239, 122);
			this.cudaDeviceCheckBox6.Name = "cudaDeviceCheckBox6";
			this.cudaDeviceCheckBox6.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox6.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox6.TabIndex = 8;
			this.cudaDeviceCheckBox6.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox6.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox5
			// 
			this.cudaDeviceCheckBox5.AutoSize = true;
			this.cudaDeviceCheckBox5.Enabled = false;
			this.cudaDeviceCheckBox5.Location = new System.Drawing.Point(239, 105);
			this.cudaDeviceCheckBox5.Name = "cudaDeviceCheckBox5";
			this.cudaDeviceCheckBox5.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox5.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox5.TabIndex = 7;
			this.cudaDeviceCheckBox5.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox5.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox3
			// 
			this.cudaDeviceCheckBox3.AutoSize = true;
			this.cudaDeviceCheckBox3.Enabled = false;
			this.cudaDeviceCheckBox3.Location = new System.Drawing.Point(239, 71);
			this.cudaDeviceCheckBox3.Name = "cudaDeviceCheckBox3";
			this.cudaDeviceCheckBox3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox3.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox3.TabIndex = 6;
			this.cudaDeviceCheckBox3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox3.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox4
			// 
			this.cudaDeviceCheckBox4.AutoSize = true;
			this.cudaDeviceCheckBox4.Enabled = false;
			this.cudaDeviceCheckBox4.Location = new System.Drawing.Point(239, 88);
			this.cudaDeviceCheckBox4.Name = "cudaDeviceCheckBox4";
			this.cudaDeviceCheckBox4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox4.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox4.TabIndex = 5;
			this.cudaDeviceCheckBox4.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox4.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox2
			// 
			this.cudaDeviceCheckBox2.AutoSize = true;
			this.cudaDeviceCheckBox2.Enabled = false;
			this.cudaDeviceCheckBox2.Location = new System.Drawing.Point(239, 54);
			this.cudaDeviceCheckBox2.Name = "cudaDeviceCheckBox2";
			this.cudaDeviceCheckBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox2.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox2.TabIndex = 4;
			this.cudaDeviceCheckBox2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox2.UseVisualStyleBackColor = true;
			// 
			// cudaDeviceCheckBox1
			// 
			this.cudaDeviceCheckBox1.AutoSize = true;
			this.cudaDeviceCheckBox1.Location = new System.Drawing.Point(239, 37);
			this.cudaDeviceCheckBox1.Name = "cudaDeviceCheckBox1";
			this.cudaDeviceCheckBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cudaDeviceCheckBox1.Size = new System.Drawing.Size(15, 14);
			this.cudaDeviceCheckBox1.TabIndex = 3;
			this.cudaDeviceCheckBox1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cudaDeviceCheckBox1.UseVisualStyleBackColor = true;
			// 
			// cudaDevicesResetButton
			// 
			this.cudaDevicesResetButton.Location = new System.Drawing.Point(118, 206);
			this.cudaDevicesResetButton.Name = "cudaDevicesResetButton";
			this.cudaDevicesResetButton.Size = new System.Drawing.Size(75, 23);
			this.cudaDevicesResetButton.TabIndex = 2;
			this.cudaDevicesResetButton.Text = "Reset";
			this.cudaDevicesResetButton.UseVisualStyleBackColor = true;
			this.cudaDevicesResetButton.Click += new System.EventHandler(this.cudaDevicesResetButton_Click);
			// 
			// cudaDevicesApplyButton
			// 
			this.cudaDevicesApplyButton.Location = new System.Drawing.Point(25, 206);
			this.cudaDevicesApplyButton.Name = "cudaDevicesApplyButton";
			this.cudaDevicesApplyButton.Size = new System.Drawing.Size(75, 23);
			this.cudaDevicesApplyButton.TabIndex = 1;
			this.cudaDevicesApplyButton.Text = "Apply";
			this.cudaDevicesApplyButton.UseVisualStyleBackColor = true;
			this.cudaDevicesApplyButton.Click += new System.EventHandler(this.cudaDevicesApplyButton_Click);
			// 
			// activationTabPage
			// 
			this.activationTabPage.BackColor = System.Drawing.Color.WhiteSmoke;
			this.activationTabPage.Controls.Add(this.subscriptionStatusLabel);
			this.activationTabPage.Controls.Add(this.releaseNumberLabel);
			this.activationTabPage.Controls.Add(this.activationStatusLabel);
			this.activationTabPage.Controls.Add(this.activationLabel2);
			this.activationTabPage.Controls.Add(this.label8);
			this.activationTabPage.Controls.Add(this.label7);
			this.activationTabPage.Controls.Add(this.label6);
			this.activationTabPage.Controls.Add(this.activationLabel1);
			this.activationTabPage.Controls.Add(this.deactivateButton);
			this.activationTabPage.Controls.Add(this.activateButton);
			this.activationTabPage.Controls.Add(this.passwordTextBox);
			this.activationTabPage.Controls.Add(this.label3);
			this.activationTabPage.Controls.Add(this.usernameTextBox);
			this.activationTabPage.Controls.Add(this.label1);
			this.activationTabPage.Location = new System.Drawing.Point(4, 22);
			this.activationTabPage.Name = "activationTabPage";
			this.activationTabPage.Size = new System.Drawing.Size(310, 414);
			this.activationTabPage.TabIndex = 5;
			this.activationTabPage.Text = "Activation";
			this.activationTabPage.Click += new System.EventHandler(this.activationTabPage_Click);
			// 
			// subscriptionStatusLabel
			// 
			this.subscriptionStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.subscriptionStatusLabel.AutoSize = true;
			this.subscriptionStatusLabel.Location = new System.Drawing.Point(13, 333);
			this.subscriptionStatusLabel.MinimumSize = new System.Drawing.Size(280, 0);
			this.subscriptionStatusLabel.Name = "subscriptionStatusLabel";
			this.subscriptionStatusLabel.Size = new System.Drawing.Size(280, 13);
			this.subscriptionStatusLabel.TabIndex = 16;
			this.subscriptionStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.subscriptionStatusLabel.Click += new System.EventHandler(this.label24_Click_1);
			// 
			// releaseNumberLabel
			// 
			this.releaseNumberLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.releaseNumberLabel.AutoSize = true;
			this.releaseNumberLabel.Location = new System.Drawing.Point(91, 166);
			this.releaseNumberLabel.Name = "releaseNumberLabel";
			this.releaseNumberLabel.Size = new System.Drawing.Size(128, 13);
			this.releaseNumberLabel.TabIndex = 14;
			this.releaseNumberLabel.Text = "Release Number : 0.0.0.0";
			// 
			// activationStatusLabel
			// 
			this.activationStatusLabel.AutoSize = true;
			this.activationStatusLabel.Location = new System.Drawing.Point(13, 307);
			this.activationStatusLabel.MinimumSize = new System.Drawing.Size(280, 0);
			this.activationStatusLabel.Name = "activationStatusLabel";
			this.activationStatusLabel.Size = new System.Drawing.Size(280, 13);
			this.activationStatusLabel.TabIndex = 12;
			this.activationStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// activationLabel2
			// 
			this.activationLabel2.AutoSize = true;
			this.activationLabel2.Location = new System.Drawing.Point(2, 113);
			this.activationLabel2.MaximumSize = new System.Drawing.Size(305, 0);
			this.activationLabel2.MinimumSize = new System.Drawing.Size(305, 20);
			this.activationLabel2.Name = "activationLabel2";
			this.activationLabel2.Size = new System.Drawing.Size(305, 39);
			this.activationLabel2.TabIndex = 11;
			this.activationLabel2.Text = "Autodesk and Revit are registered trademarks of Autodesk and/or its subsidiaries and/or affiliates in the U.S. and/or other countries.";
			this.activationLabel2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(2, 78);
			this.label8.MaximumSize = new System.Drawing.Size(305, 0);
			this.label8.MinimumSize = new System.Drawing.Size(305, 20);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(305, 26);
			this.label8.TabIndex = 10;
			this.label8.Text = "OctaneRender™ and CYSAREL® and their logos are trademarks of CYSAREL, Inc.";
			this.label8.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(2, 58);
			this.label7.MaximumSize = new System.Drawing.Size(305, 0);
			this.label7.MinimumSize = new System.Drawing.Size(305, 20);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(305, 20);
			this.label7.TabIndex = 9;
			this.label7.Text = "© CYSAREL, Inc 2013. All rights reserved.";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(2, 38);
			this.label6.MaximumSize = new System.Drawing.Size(305, 0);
			this.label6.MinimumSize = new System.Drawing.Size(305, 20);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(305, 20);
			this.label6.TabIndex = 8;
			this.label6.Text = "Developed by Sam Taylor in cooperation with CYSAREL, Inc.";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// activationLabel1
			// 
			this.activationLabel1.AutoSize = true;
			this.activationLabel1.Location = new System.Drawing.Point(2, 18);
			this.activationLabel1.MaximumSize = new System.Drawing.Size(305, 20);
			this.activationLabel1.MinimumSize = new System.Drawing.Size(305, 20);
			this.activationLabel1.Name = "activationLabel1";
			this.activationLabel1.Size = new System.Drawing.Size(305, 20);
			this.activationLabel1.TabIndex = 7;
			this.activationLabel1.Text = "For use with Revit© by Autodesk®";
			this.activationLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// deactivateButton
			// 
			this.deactivateButton.Location = new System.Drawing.Point(173, 262);
			this.deactivateButton.Name = "deactivateButton";
			this.deactivateButton.Size = new System.Drawing.Size(75, 23);
			this.deactivateButton.TabIndex = 6;
			this.deactivateButton.Text = "Deactivate";
			this.deactivateButton.UseVisualStyleBackColor = true;
			this.deactivateButton.Click += new System.EventHandler(this.deactivateButton_Click);
			// 
			// activateButton
			// 
			this.activateButton.Location = new System.Drawing.Point(63, 262);
			this.activateButton.Name = "activateButton";
			this.activateButton.Size = new System.Drawing.Size(75, 23);
			this.activateButton.TabIndex = 5;
			this.activateButton.Text = "Activate";
			this.activateButton.UseVisualStyleBackColor = true;
			this.activateButton.Click += new System.EventHandler(this.activateButton_Click);
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Location = new System.Drawing.Point(173, 226);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(100, 20);
			this.passwordTextBox.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(39, 229);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Password";
			// 
			// usernameTextBox
			// 
			this.usernameTextBox.Location = new System.Drawing.Point(173, 200);
			this.usernameTextBox.Name = "usernameTextBox";
			this.usernameTextBox.Size = new System.Drawing.Size(100, 20);
			this.usernameTextBox.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(39, 203);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(99, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "OctaneLive User Id";
			// 
			// pictureBox1
			// 
			this.pictureBox1.ErrorImage = null;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(1, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(342, 57);
			this.pictureBox1.TabIndex = 11;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// contextMenuStripSettings
			// 
			this.contextMenuStripSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.copyToolStripMenuItem,
			this.pasteToolStripMenuItem1,
			this.toolStripSeparator2,
			this.saveAsDeafultToolStripMenuItem1,
			this.loadFromDefaultToolStripMenuItem,
			this.exportRendertargetSettingsToolStripMenuItem,
			this.importRendertargetSettingsToolStripMenuItem,
			this.saveRendertargetToViewToolStripMenuItem1,
			this.deleteRendertargetFromViewToolStripMenuItem,
			this.loadBackgroundImageToolStripMenuItem,
			this.viewNodeGraphToolStripMenuItem,
			this.exportSceneToOCSToolStripMenuItem,
			this.copyCameraToClipboardToolStripMenuItem,
			this.pasteCameraFromClipboardToolStripMenuItem,
			this.purgeAllOctaneDataToolStripMenuItem});
			this.contextMenuStripSettings.Name = "contextMenuStrip1";
			this.contextMenuStripSettings.Size = new System.Drawing.Size(236, 318);
			this.contextMenuStripSettings.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSettings_Opening);
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
			// 
			// pasteToolStripMenuItem1
			// 
			this.pasteToolStripMenuItem1.Name = "pasteToolStripMenuItem1";
			this.pasteToolStripMenuItem1.Size = new System.Drawing.Size(235, 22);
			this.pasteToolStripMenuItem1.Text = "Paste";
			this.pasteToolStripMenuItem1.Click += new System.EventHandler(this.pasteToolStripMenuItem1_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(232, 6);
			// 
			// saveAsDeafultToolStripMenuItem1
			// 
			this.saveAsDeafultToolStripMenuItem1.Name = "saveAsDeafultToolStripMenuItem1";
			this.saveAsDeafultToolStripMenuItem1.Size = new System.Drawing.Size(235, 22);
			this.saveAsDeafultToolStripMenuItem1.Text = "Save as Default";
			this.saveAsDeafultToolStripMenuItem1.Click += new System.EventHandler(this.saveAsDefaultToolStripMenuItem1_Click);
			// 
			// loadFromDefaultToolStripMenuItem
			// 
			this.loadFromDefaultToolStripMenuItem.Name = "loadFromDefaultToolStripMenuItem";
			this.loadFromDefaultToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.loadFromDefaultToolStripMenuItem.Text = "Load from Default";
			this.loadFromDefaultToolStripMenuItem.Click += new System.EventHandler(this.loadFromDefaultToolStripMenuItem_Click_1);
			// 
			// exportRendertargetSettingsToolStripMenuItem
			// 
			this.exportRendertargetSettingsToolStripMenuItem.Name = "exportRendertargetSettingsToolStripMenuItem";
			this.exportRendertargetSettingsToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.exportRendertargetSettingsToolStripMenuItem.Text = "Export Rendertarget Settings";
			this.exportRendertargetSettingsToolStripMenuItem.Click += new System.EventHandler(this.exportRendertargetSettingsToolStripMenuItem_Click);
			// 
			// importRendertargetSettingsToolStripMenuItem
			// 
			this.importRendertargetSettingsToolStripMenuItem.Name = "importRendertargetSettingsToolStripMenuItem";
			this.importRendertargetSettingsToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.importRendertargetSettingsToolStripMenuItem.Text = "Import Rendertarget Settings";
			this.importRendertargetSettingsToolStripMenuItem.Click += new System.EventHandler(this.importRendertargetSettingsToolStripMenuItem_Click);
			// 
			// saveRendertargetToViewToolStripMenuItem1
			// 
			this.saveRendertargetToViewToolStripMenuItem1.Name = "saveRendertargetToViewToolStripMenuItem1";
			this.saveRendertargetToViewToolStripMenuItem1.Size = new System.Drawing.Size(235, 22);
			this.saveRendertargetToViewToolStripMenuItem1.Text = "Save Rendertarget to View";
			this.saveRendertargetToViewToolStripMenuItem1.Click += new System.EventHandler(this.saveRendertargetToViewToolStripMenuItem1_Click);
			// 
			// deleteRendertargetFromViewToolStripMenuItem
			// 
			this.deleteRendertargetFromViewToolStripMenuItem.Name = "deleteRendertargetFromViewToolStripMenuItem";
			this.deleteRendertargetFromViewToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.deleteRendertargetFromViewToolStripMenuItem.Text = "Delete Rendertarget from View";
			this.deleteRendertargetFromViewToolStripMenuItem.Click += new System.EventHandler(this.deleteRendertargetFromViewToolStripMenuItem_Click);
			// 
			// loadBackgroundImageToolStripMenuItem
			// 
			this.loadBackgroundImageToolStripMenuItem.Name = "loadBackgroundImageToolStripMenuItem";
			this.loadBackgroundImageToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.loadBackgroundImageToolStripMenuItem.Text = "Load Background Image";
			this.loadBackgroundImageToolStripMenuItem.Click += new System.EventHandler(this.loadBackgroundImageToolStripMenuItem_Click);
			// 
			// viewNodeGraphToolStripMenuItem
			// 
			this.viewNodeGraphToolStripMenuItem.Name = "viewNodeGraphToolStripMenuItem";
			this.viewNodeGraphToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.viewNodeGraphToolStripMenuItem.Text = "Show Node Graph";
			this.viewNodeGraphToolStripMenuItem.Click += new System.EventHandler(this.viewNodeGraphToolStripMenuItem_Click);
			// 
			// exportSceneToOCSToolStripMenuItem
			// 
			this.exportSceneToOCSToolStripMenuItem.Name = "exportSceneToOCSToolStripMenuItem";
			this.exportSceneToOCSToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.exportSceneToOCSToolStripMenuItem.Text = "Export Scene to OCS/ORBX";
			this.exportSceneToOCSToolStripMenuItem.Click += new System.EventHandler(this.exportSceneToOCSToolStripMenuItem_Click);
			// 
			// copyCameraToClipboardToolStripMenuItem
			// 
			this.copyCameraToClipboardToolStripMenuItem.Name = "copyCameraToClipboardToolStripMenuItem";
			this.copyCameraToClipboardToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.copyCameraToClipboardToolStripMenuItem.Text = "Copy Camera to Clipboard";
			this.copyCameraToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyCameraToClipboardToolStripMenuItem_Click);
			// 
			// pasteCameraFromClipboardToolStripMenuItem
			// 
			this.pasteCameraFromClipboardToolStripMenuItem.Name = "pasteCameraFromClipboardToolStripMenuItem";
			this.pasteCameraFromClipboardToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.pasteCameraFromClipboardToolStripMenuItem.Text = "Paste Camera from Clipboard";
			this.pasteCameraFromClipboardToolStripMenuItem.Click += new System.EventHandler(this.pasteCameraFromClipboardToolStripMenuItem_Click);
			// 
			// purgeAllOctaneDataToolStripMenuItem
			// 
			this.purgeAllOctaneDataToolStripMenuItem.Name = "purgeAllOctaneDataToolStripMenuItem";
			this.purgeAllOctaneDataToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.purgeAllOctaneDataToolStripMenuItem.Text = "Purge All Octane Data";
			this.purgeAllOctaneDataToolStripMenuItem.Click += new System.EventHandler(this.purgeAllOctaneDataToolStripMenuItem_Click);
			// 
			// contextMenuStripMaterials
			// 
			this.contextMenuStripMaterials.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.copyToolStripMenuItem1,
			this.pasteToolStripMenuItem,
			this.toolStripSeparator1,
			this.liveDBToolStripMenuItem,
			this.reconvertFromRevitToolStripMenuItem,
			this.saveAsDeafultToolStripMenuItem,
			this.loadFromDeafultToolStripMenuItem,
			this.exportToolStripMenuItem,
			this.importToolStripMenuItem,
			this.saveAsFavouriteToolStripMenuItem,
			this.saveAllSceneMaterialsToDefaultsToolStripMenuItem,
			this.importMaterialFromORBXToolStripMenuItem,
			this.importMaterialFromLocalDbToolStripMenuItem,
			this.exportMaterialToLocalDbToolStripMenuItem,
			this.copyMaterialToClipboardToolStripMenuItem,
			this.pasteMaterialFromClipboardToolStripMenuItem});
			this.contextMenuStripMaterials.Name = "contextMenuStrip2";
			this.contextMenuStripMaterials.Size = new System.Drawing.Size(261, 340);
			this.contextMenuStripMaterials.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripMaterials_Opening);
			// 
			// copyToolStripMenuItem1
			// 
			this.copyToolStripMenuItem1.Name = "copyToolStripMenuItem1";
			this.copyToolStripMenuItem1.Size = new System.Drawing.Size(260, 22);
			this.copyToolStripMenuItem1.Text = "Copy";
			this.copyToolStripMenuItem1.Click += new System.EventHandler(this.copyToolStripMenuItem1_Click);
			// 
			// pasteToolStripMenuItem
			// 
			this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
			this.pasteToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.pasteToolStripMenuItem.Text = "Paste";
			this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(257, 6);
			// 
			// liveDBToolStripMenuItem
			// 
			this.liveDBToolStripMenuItem.Name = "liveDBToolStripMenuItem";
			this.liveDBToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.liveDBToolStripMenuItem.Text = "LiveDB";
			this.liveDBToolStripMenuItem.Click += new System.EventHandler(this.liveDBToolStripMenuItem_Click);
			// 
			// reconvertFromRevitToolStripMenuItem
			// 
			this.reconvertFromRevitToolStripMenuItem.Name = "reconvertFromRevitToolStripMenuItem";
			this.reconvertFromRevitToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.reconvertFromRevitToolStripMenuItem.Text = "Reconvert from Revit";
			this.reconvertFromRevitToolStripMenuItem.Click += new System.EventHandler(this.reconvertFromRevitToolStripMenuItem_Click);
			// 
			// saveAsDeafultToolStripMenuItem
			// 
			this.saveAsDeafultToolStripMenuItem.Name = "saveAsDeafultToolStripMenuItem";
			this.saveAsDeafultToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.saveAsDeafultToolStripMenuItem.Text = "Save as Default";
			this.saveAsDeafultToolStripMenuItem.Click += new System.EventHandler(this.saveAsDeafultToolStripMenuItem_Click);
			// 
			// loadFromDeafultToolStripMenuItem
			// 
			this.loadFromDeafultToolStripMenuItem.Name = "loadFromDeafultToolStripMenuItem";
			this.loadFromDeafultToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.loadFromDeafultToolStripMenuItem.Text = "Load from Default";
			this.loadFromDeafultToolStripMenuItem.Click += new System.EventHandler(this.loadFromDefaultToolStripMenuItem_Click);
			// 
			// exportToolStripMenuItem
			// 
			this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			this.exportToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.exportToolStripMenuItem.Text = "Export Material";
			this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
			// 
			// importToolStripMenuItem
			// 
			this.importToolStripMenuItem.Name = "importToolStripMenuItem";
			this.importToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.importToolStripMenuItem.Text = "Import Material";
			this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
			// 
			// saveAsFavouriteToolStripMenuItem
			// 
			this.saveAsFavouriteToolStripMenuItem.Name = "saveAsFavouriteToolStripMenuItem";
			this.saveAsFavouriteToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.saveAsFavouriteToolStripMenuItem.Text = "Save as Favourite";
			this.saveAsFavouriteToolStripMenuItem.Click += new System.EventHandler(this.saveAsFavouriteToolStripMenuItem_Click);
			// 
			// saveAllSceneMaterialsToDefaultsToolStripMenuItem
			// 
			this.saveAllSceneMaterialsToDefaultsToolStripMenuItem.Name = "saveAllSceneMaterialsToDefaultsToolStripMenuItem";
			this.saveAllSceneMaterialsToDefaultsToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.saveAllSceneMaterialsToDefaultsToolStripMenuItem.Text = "Save All Scene Materials to Defaults";
			this.saveAllSceneMaterialsToDefaultsToolStripMenuItem.Click += new System.EventHandler(this.saveAllSceneMaterialsToDefaultsToolStripMenuItem_Click);
			// 
			// importMaterialFromORBXToolStripMenuItem
			// 
			this.importMaterialFromORBXToolStripMenuItem.Name = "importMaterialFromORBXToolStripMenuItem";
			this.importMaterialFromORBXToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.importMaterialFromORBXToolStripMenuItem.Text = "Import Material from ORBX";
			this.importMaterialFromORBXToolStripMenuItem.Click += new System.EventHandler(this.importMaterialFromORBXToolStripMenuItem_Click);
			// 
			// importMaterialFromLocalDbToolStripMenuItem
			// 
			this.importMaterialFromLocalDbToolStripMenuItem.Name = "importMaterialFromLocalDbToolStripMenuItem";
			this.importMaterialFromLocalDbToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.importMaterialFromLocalDbToolStripMenuItem.Text = "Import Material from LocalDb";
			this.importMaterialFromLocalDbToolStripMenuItem.Click += new System.EventHandler(this.importMaterialFromLocalDbToolStripMenuItem_Click);
			// 
			// exportMaterialToLocalDbToolStripMenuItem
			// 
			this.exportMaterialToLocalDbToolStripMenuItem.Name = "exportMaterialToLocalDbToolStripMenuItem";
			this.exportMaterialToLocalDbToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.exportMaterialToLocalDbToolStripMenuItem.Text = "Export Material to LocalDb";
			this.exportMaterialToLocalDbToolStripMenuItem.Click += new System.EventHandler(this.exportMaterialToLocalDbToolStripMenuItem_Click);
			// 
			// copyMaterialToClipboardToolStripMenuItem
			// 
			this.copyMaterialToClipboardToolStripMenuItem.Name = "copyMaterialToClipboardToolStripMenuItem";
			this.copyMaterialToClipboardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.copyMaterialToClipboardToolStripMenuItem.Text = "Copy Material to Clipboard";
			this.copyMaterialToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyMaterialToClipboardToolStripMenuItem_Click);
			// 
			// pasteMaterialFromClipboardToolStripMenuItem
			// 
			this.pasteMaterialFromClipboardToolStripMenuItem.Name = "pasteMaterialFromClipboardToolStripMenuItem";
			this.pasteMaterialFromClipboardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.pasteMaterialFromClipboardToolStripMenuItem.Text = "Paste Material from Clipboard";
			this.pasteMaterialFromClipboardToolStripMenuItem.Click += new System.EventHandler(this.pasteMaterialFromClipboardToolStripMenuItem_Click);
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.statusLabel.AutoSize = true;
			this.statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.statusLabel.ForeColor = System.Drawing.Color.Red;
			this.statusLabel.Location = new System.Drawing.Point(16, 514);
			this.statusLabel.MinimumSize = new System.Drawing.Size(250, 0);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(250, 13);
			this.statusLabel.TabIndex = 4;
			this.statusLabel.Text = "label4";
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.statusLabel.Visible = false;
			// 
			// ConfigurationButton
			// 
			this.ConfigurationButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.ConfigurationButton.Location = new System.Drawing.Point(169, 509);
			this.ConfigurationButton.Name = "ConfigurationButton";
			this.ConfigurationButton.Size = new System.Drawing.Size(63, 23);
			this.ConfigurationButton.TabIndex = 3;
			this.ConfigurationButton.TabStop = false;
			this.ConfigurationButton.Text = "Settings";
			this.ConfigurationButton.UseVisualStyleBackColor = true;
			this.ConfigurationButton.Click += new System.EventHandler(this.ConfigurationButton_Click);
			// 
			// resolutionLockCheckBox
			// 
			this.resolutionLockCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.resolutionLockCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.resolutionLockCheckBox.AutoSize = true;
			this.resolutionLockCheckBox.Location = new System.Drawing.Point(101, 509);
			this.resolutionLockCheckBox.Name = "resolutionLockCheckBox";
			this.resolutionLockCheckBox.Size = new System.Drawing.Size(63, 23);
			this.resolutionLockCheckBox.TabIndex = 2;
			this.resolutionLockCheckBox.TabStop = false;
			this.resolutionLockCheckBox.Text = "Res Lock";
			this.resolutionLockCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.resolutionLockCheckBox.UseVisualStyleBackColor = true;
			this.resolutionLockCheckBox.CheckedChanged += new System.EventHandler(this.resolutionLockCheckBox_CheckedChanged);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cancelButton.Location = new System.Drawing.Point(272, 509);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(55, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.TabStop = false;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Visible = false;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// helpButton
			// 
			this.helpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.helpButton.Location = new System.Drawing.Point(237, 509);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(48, 23);
			this.helpButton.TabIndex = 4;
			this.helpButton.TabStop = false;
			this.helpButton.Text = "Help";
			this.helpButton.UseVisualStyleBackColor = true;
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// SetupForm
			// 
			this.AcceptButton = this.btnExit;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(342, 542);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.helpButton);
			this.Controls.Add(this.resolutionLockCheckBox);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.SettingsOpenViewportButton);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.ConfigurationButton);
			this.Controls.Add(this.statusLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(358, 2000);
			this.MinimumSize = new System.Drawing.Size(358, 580);
			this.Name = "SetupForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "OctaneRender Setup";
			this.Load += new System.EventHandler(this.SetupForm_Load);
			this.tabControl1.ResumeLayout(false);
			this.setupTabPage.ResumeLayout(false);
			this.materialsTabPage.ResumeLayout(false);
			this.materialsTabPage.PerformLayout();
			this.animationTabPage.ResumeLayout(false);
			this.animationTabPage.PerformLayout();
			this.cudaDevicesTabPage.ResumeLayout(false);
			this.cudaDevicesTabPage.PerformLayout();
			this.activationTabPage.ResumeLayout(false);
			this.activationTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.contextMenuStripSettings.ResumeLayout(false);
			this.contextMenuStripMaterials.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Container for the context menus; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnExit;
		public System.Windows.Forms.Button SettingsOpenViewportButton;
		public System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage setupTabPage;
		public System.Windows.Forms.TreeView settingsTreeView;
		private System.Windows.Forms.TabPage materialsTabPage;
		public System.Windows.Forms.TreeView materialTreeView;
		private System.Windows.Forms.TabPage cudaDevicesTabPage;
		private System.Windows.Forms.TabPage activationTabPage;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox1;
		private System.Windows.Forms.Button cudaDevicesResetButton;
		private System.Windows.Forms.Button cudaDevicesApplyButton;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox7;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox6;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox5;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox3;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox4;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox2;
		private System.Windows.Forms.Button deactivateButton;
		private System.Windows.Forms.Button activateButton;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox usernameTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cudaDeviceCheckBox8;
		private System.Windows.Forms.GroupBox groupBoxSettings;
		public System.Windows.Forms.GroupBox groupBoxMaterials;
		public System.Windows.Forms.Label activationLabel2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label activationLabel1;
		private System.Windows.Forms.Label label10;
		public System.Windows.Forms.ComboBox selectionMaterialsComboBox;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripSettings;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripMaterials;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem saveAsDeafultToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadFromDeafultToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem reconvertFromRevitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem saveAsDeafultToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem loadFromDefaultToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem liveDBToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAllSceneMaterialsToDefaultsToolStripMenuItem;
		public System.Windows.Forms.ComboBox sceneMaterialsComboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label statusLabel;
		public System.Windows.Forms.Button ConfigurationButton;
		private System.Windows.Forms.Label activationStatusLabel;
		private System.Windows.Forms.ToolStripMenuItem deleteRendertargetFromViewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveRendertargetToViewToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem exportRendertargetSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem importRendertargetSettingsToolStripMenuItem;
		private System.Windows.Forms.Button cudaErrorsButton;
		public System.Windows.Forms.CheckBox resolutionLockCheckBox;
		private System.Windows.Forms.Button cancelButton;
		public System.Windows.Forms.TabPage animationTabPage;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label11;
		public System.Windows.Forms.Button animateSunStudyButton;
		private System.Windows.Forms.Button animationOutputFolderButton;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox animationPrefixTextBox;
		private System.Windows.Forms.Label label13;
		public System.Windows.Forms.Button animateWalkthroughButton;
		private System.Windows.Forms.Label label14;
		public System.Windows.Forms.ComboBox renderPriorityComboBox;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label cudaDeviceLabel8;
		private System.Windows.Forms.Label cudaDeviceLabel7;
		private System.Windows.Forms.Label cudaDeviceLabel6;
		private System.Windows.Forms.Label cudaDeviceLabel5;
		private System.Windows.Forms.Label cudaDeviceLabel4;
		private System.Windows.Forms.Label cudaDeviceLabel3;
		private System.Windows.Forms.Label cudaDeviceLabel2;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox8;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox7;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox6;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox5;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox3;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox4;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox2;
		private System.Windows.Forms.CheckBox cudaPriorityCheckBox1;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label cudaDeviceLabel1;
		public System.Windows.Forms.Button proxyButton;
		private System.Windows.Forms.Label proxyLabel;
		private System.Windows.Forms.ToolStripMenuItem viewNodeGraphToolStripMenuItem;
		private System.Windows.Forms.Label favouritesLabel;
		public System.Windows.Forms.ComboBox favouritesComboBox;
		private System.Windows.Forms.ToolStripMenuItem saveAsFavouriteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadBackgroundImageToolStripMenuItem;
		public System.Windows.Forms.Button pasteProxyButton;
		public System.Windows.Forms.Button copyProxyButton;
		private System.Windows.Forms.Label releaseNumberLabel;
		private System.Windows.Forms.ToolStripMenuItem exportSceneToOCSToolStripMenuItem;
		private System.Windows.Forms.Label networkRenderStatusLabel;
		private System.Windows.Forms.Button button1;
		public System.Windows.Forms.Button replicateProxyButton;
		private System.Windows.Forms.ToolStripMenuItem importMaterialFromORBXToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem importMaterialFromLocalDbToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportMaterialToLocalDbToolStripMenuItem;
		/// <summary>
		/// Read back in OnFormClosing through UiManager.GetSetupForm(). Text that is not an integer
		/// leaves HostManager's shutter speed unchanged.
		/// </summary>
		public System.Windows.Forms.TextBox shutterSpeedTextBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label9;
		public System.Windows.Forms.Button exportAnimationButton;
		private System.Windows.Forms.ToolStripMenuItem copyMaterialToClipboardToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteMaterialFromClipboardToolStripMenuItem;
		private System.Windows.Forms.Button applyOutOfCoreSettingsButton;
		/// <summary>
		/// Holds the out-of-core RAM limit in whole GB; applyOutOfCoreSettingsButton_Click
		/// multiplies it by 1024 three times.
		/// </summary>
		public System.Windows.Forms.TextBox outOfCoreLimitTextBox;
		private System.Windows.Forms.Label outOfCoreLimitLabel;
		/// <summary>
		/// Holds the GPU headroom in whole MB, converted to bytes with two multiplications by 1024.
		/// </summary>
		public System.Windows.Forms.TextBox outOfCoreHeadroomTextBox;
		private System.Windows.Forms.Label outOfCoreHeadroomLabel;
		private System.Windows.Forms.Label outOfCoreEnabledLabel;
		private System.Windows.Forms.CheckBox outOfCoreEnabledCheckBox;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.ToolStripMenuItem copyCameraToClipboardToolStripMenuItem;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label22;
		public System.Windows.Forms.CheckBox startAtCurrentFrameCheckBox;
		public System.Windows.Forms.TextBox endFrameTextBox;
		public System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.ToolStripMenuItem pasteCameraFromClipboardToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem purgeAllOctaneDataToolStripMenuItem;
		/// <summary>
		/// Updated together with the network status label under the one-second throttle in the tick
		/// handler.
		/// </summary>
		private System.Windows.Forms.Label subscriptionStatusLabel;
	}
}
