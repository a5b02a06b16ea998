/*
 * Fills a skill panel's name and description labels. It also sets the level label, but only when
 * the panel has a label_skill_lv child. TeamEditPhase uses it to show the focused deck's ace
 * skill.
 */
using UnityEngine;


public class TeamSkillPanelCtrl : WidgetCollectionCtrl
{
    //**********************************************************//
    #region MonoBehaviour

    #endregion
    //**********************************************************//
    #region Public Method

    //---------------------------------------------------
    /// <summary>
    /// ヒエラルキー上でAwakeを通過されたタイミングで呼ばれる．@
    /// </summary>
    //---------------------------------------------------
    override protected void Awake()
    {
        base.Awake();
    }

    //---------------------------------------------------
    /// <summary>
    /// initialize this instance.
    /// </summary>
    /// <param name="skill_name">Skill name.</param>
    /// <param name="skill_description">Skill description.</param>
    /// <param name="skill_lv">Skill level.</param>
    //---------------------------------------------------
    public void init(string skill_name, string skill_description, string skill_lv = "")
    {
        this.setLabel("label_skill_name", skill_name);
        this.setLabel("label_skill_description", skill_description);

        // Panels without a level label skip this step. When no level is passed, the default empty
        // string leaves the label blank.
        GameObject lv = Util.findChildRecursion(transform, "label_skill_lv");
        if (lv)
        {
            this.setLabel("label_skill_lv", skill_lv);
        }
    }
    #endregion
    //**********************************************************//
    #region Private Method

    #endregion
}
