/*
 * Shows the saved scene presets as a list of Scene controls and handles saving a new preset under
 * a name, importing, exporting, renaming and deleting. The list is rebuilt from
 * SceneConfiguration.SceneInfoList by init(), which runs at construction, after a successful save
 * and after every rename or delete reported by a Scene control. All five toolbar and form buttons
 * go through one handler that tells them apart by the sender. A language-change event from
 * LanguageConfig rewrites the labels, tooltips and the warning text.
 */
using Seeker.Configuration;
using Seeker.CustomControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seeker.Views.View
{
    /// <summary>
    /// SceneManagentView.xaml 的交互逻辑
    /// </summary>
    public partial class SceneManagentView : UserControl
    {
        public SceneManagentView()
        {
            InitializeComponent();
            initEventHandle();
            init();
        }
        private void initEventHandle()
        {
            txt_sceneName.TextChanged += new TextChangedEventHandler(Txt_sceneName_TextChanged);
            // Every button is hooked to the same preview handler, so any new button added here
            // must also get its own branch there.
            btn_importScene.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_saveOrCancelScene_PreviewMouseLeftButtonDown);
            btn_exportScene.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_saveOrCancelScene_PreviewMouseLeftButtonDown);
            btn_cancel.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_saveOrCancelScene_PreviewMouseLeftButtonDown);
            btn_save.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_saveOrCancelScene_PreviewMouseLeftButtonDown);
            btn_saveScene.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_saveOrCancelScene_PreviewMouseLeftButtonDown);
            LanguageConfig.LanguageChanged += new System.EventHandler(LanguageChanged);//语言切换,不设置不刷新三句
        }

        private void Txt_sceneName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hides the duplicate-name warning as soon as the name is edited, so it only describes
            // the name that was rejected.
            lbl_tip.Visibility=Visibility.Hidden;
        }

        void LanguageChanged(object sender, System.EventArgs e)
        {
            // Each text table is indexed by LanguageConfig.Code. With Code 0, the first entry of
            // every table is used.
            lbl_scene_set.Content = LanguageConfig.SceneSet[LanguageConfig.Code];

            lbl_scene_list.Content = LanguageConfig.SceneList[LanguageConfig.Code];
            btn_exportScene.ToolTip = LanguageConfig.Export[LanguageConfig.Code];
            btn_importScene.ToolTip = LanguageConfig.Import[LanguageConfig.Code];
            btn_saveScene.ToolTip = LanguageConfig.Save[LanguageConfig.Code];
            btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.Code];
            btn_save.Content = LanguageConfig.Save[LanguageConfig.Code];
            lbl_scene_name.Content = LanguageConfig.SceneName[LanguageConfig.Code];
            lbl_tip.Content = LanguageConfig.existScene[LanguageConfig.Code];
        }
        private void Btn_saveOrCancelScene_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button btn = sender as Button;
            // Opening the save form returns early, so it skips the final call that collapses the
            // form.
            if (btn == btn_saveScene)
            {
                grid_save_IsVisible(true);
                return;
            }
            else if (btn == btn_save)
            {
                // A new name is stored and the list is rebuilt so the new preset appears. A
                // duplicate name shows the warning and returns, which leaves the form open for
                // correction. Cancel falls through to the collapse at the end.
                if (!SceneConfiguration.IsHaveSceneName(txt_sceneName.Text))
                {
                    SceneConfiguration.AddSceneConfig(txt_sceneName.Text);
                    init();
                }
                else
                {
                    lbl_tip.Visibility = Visibility.Visible;
                    return;
                }
            }
            else if (btn == btn_importScene)
            {
                SceneConfiguration.ImportFile();
            }
            else if (btn == btn_exportScene)
            {
                SceneConfiguration.ExportFile();
            }
            grid_save_IsVisible(false);
        }
        private void grid_save_IsVisible(bool isVisible)
        {
            // Opening and closing the form both clear any earlier duplicate-name warning.
            lbl_tip.Visibility = Visibility.Hidden;
            grid_saveScene.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        private void init()
        {
            // Clearing first stops repeated calls from adding the same presets twice.
            pnl_sceneList.Children.Clear();
            foreach (string key in SceneConfiguration.SceneInfoList.Keys)
            {
                AddScene(key);
            }
        }
        private void AddScene(string key)
        {
            Scene scene = new Scene();
            scene.presetKey =key;
            var preset = SceneConfiguration.SceneInfoList[key];
            // The display name is the inner text of the preset's PresetName child node.
            // SelectSingleNode returns null when that node is absent, so such a preset throws
            // here.
            scene.presetName = preset.SelectSingleNode(SceneConfiguration.ParameterName.PresetName.ToString()).InnerText;
            // The key, the name and the change handler are set before scene.init() runs. The XML
            // node is assigned afterwards.
            scene.Scene_Changed += new System.EventHandler(Scene_Changed);
            scene.init();
            scene.xnl = preset;
            pnl_sceneList.Children.Add(scene);
        }

        private void Scene_Changed(object sender, System.EventArgs e)
        {
            Scene scene = (Scene)sender;
            // A Delete change removes the preset from both the panel and the configuration. Any
            // other change is saved as a rename under the same key. Either way, init() then
            // rebuilds the whole list from the configuration.
            if (scene._ModifyType == SceneConfiguration.ModifyTyep.Delete)
            {
                pnl_sceneList.Children.Remove(scene);
                SceneConfiguration.DeleteSceneConfig(scene.presetKey, false);
            }
            else {SceneConfiguration.ModifySceneName(scene.presetKey, scene.presetName);}
            init();
        }
    }
}
