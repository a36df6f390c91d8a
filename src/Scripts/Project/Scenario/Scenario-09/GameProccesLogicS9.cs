/*
 * Runs a round-based memory game over a shuffled list of picture categories. In each round the
 * cases fly in from random start points. One random case opens to show a red or blue spring and
 * then closes. All cases then fade out, swap places while invisible and fade back in with their
 * colliders enabled. Touching the case that held the spring moves on to the next category; any
 * other case opens empty and the same category plays again. Every step is chained through
 * callbacks and delays.
 */
using UnityEngine;
using System.Collections.Generic;

[ComponentDescription( Name = "Game Logic S9", WorkingScene = "scene-09" )]
public class GameProccesLogicS9 : ComponentBase
{
    #region Properties

    [System.Serializable]
    public class Case
    {
        public Transform Container;
        public GameObject Base;
        public GameObject OpenState;
        public GameObject CloseState;
        public Transform Spring;

        [SerializeField]
        public List<SpringStateData> SpringStates;
        [HideInInspector]
        public Dictionary<SpringStateTypeEnum, GameObject> SpringStateByType = new Dictionary<SpringStateTypeEnum, GameObject>();


        public enum SpringStateTypeEnum
        {
            Red, Blue, None
        }

        [System.Serializable]
        public class SpringStateData
        {
            public SpringStateTypeEnum SpringState;
            public GameObject Obj;
        }


        /// <summary>
        /// Builds SpringStateByType from the serialized list; Dictionary.Add throws on a repeated
        /// type, so each type may appear once and this may run only once per case.
        /// </summary>
        public void Initialization()
        {
            foreach (SpringStateData data in SpringStates)
            {
                SpringStateByType.Add(data.SpringState, data.Obj);
            }
        }
    }

    [System.Serializable]
    public class CategoryData
    {
        public List<exSprite> Pictures;
    }

    /// <summary>
    /// One motion slot: where a case starts (From), sits (Place) and leaves to (Out). JointCase is
    /// the case assigned to the slot each round.
    /// </summary>
    [System.Serializable]
    public class MotionParameterData
    {
        public Transform From;
        public Transform Place;
        public Transform Out;
        [HideInInspector]
        public Case JointCase; 
    }

    [SerializeField]
    public List<Case> Cases;
    [SerializeField]
    public List<CategoryData> Categorys;
    [SerializeField]
    public List<MotionParameterData> MotionParameters;

    public float ShowTime;
    public HelpPointData HelpPoint;

    #endregion

    #region Events

    public EventPoint OnTrue = new EventPoint();
    public EventPoint OnFalse = new EventPoint();
    public EventPoint OnShowCase = new EventPoint();
    public EventPoint OnHideCase = new EventPoint();
    public EventPoint OnPermutateCase = new EventPoint();
    public EventPoint OnOpenCase = new EventPoint();
    public EventPoint OnCloseCase = new EventPoint();

    #endregion

    #region Fields

    private List<Vector3> m_caseStorePositionBase = new List<Vector3>();
    private List<Vector3> m_caseStorePosition = new List<Vector3>();
    /// <summary>
    /// Index of the case holding the spring this round; it is -1 until the first ShowContentCase.
    /// </summary>
    private int m_currentCase = -1;
    /// <summary>
    /// Spring colour, cast to Case.SpringStateTypeEnum, so 0 is Red and 1 is Blue.
    /// </summary>
    private int m_currentColorState = -1;

    /// <summary>
    /// Index into Categorys. Only a correct touch moves it forward, and once it reaches
    /// Categorys.Count, ShowCasePhase does nothing.
    /// </summary>
    private int m_currentCategory;

    private bool m_showHelp;

    #endregion

    #region Methods

    void Start()
    {
        Categorys = Randomizer.PermutateList(Categorys);

        foreach (Case c in Cases)
        {
            c.Initialization();
            m_caseStorePositionBase.Add(c.Container.position);
        }
    }

    [GEvents.EventHandler]
    private void OnMashaHided(Page.StartTellerIsDone ev)
    {
        ShowCasePhase();
    }

    private void Touch(int id)
    {
        Case c = Cases[id];
        // All colliders go off first so no second touch can start while the animation chain runs;
        // PermutatePhase turns them back on.
        for (int i = 0; i < Cases.Count; i++ )
        {
            Cases[i].Container.collider.enabled = false;
        }

        if (id == m_currentCase)
        {
            // Correct pick: the case reopens with the same spring colour, closes after ShowTime,
            // the cases fly out, and play moves to the next category.
            ChangeCaseState(c, true, false, (Case.SpringStateTypeEnum)m_currentColorState, delegate()
            {
                Utils.DoWithDelay(this, ShowTime, () =>
                {
                    ChangeCaseState(c, false, false, (Case.SpringStateTypeEnum)m_currentColorState, () => 
                    {
                        Utils.DoWithDelay(this, 0.5f, () =>
                        {
                            ShowGlobalStateCases(Categorys[m_currentCategory].Pictures, false, () =>
                            {
                                Utils.DoWithDelay(this, 0.5f, () =>
                                {
                                    m_currentCategory++;
                                    ShowCasePhase();
                                });
                            });
                        });
                    });
                });
                
                // Raised as soon as the case is open, while the ShowTime wait is still pending.
                OnTrue.Raise(gameObject);
            });
        }
        else
        {
            // Wrong pick: the case opens empty with no spring, and the round ends without moving
            // m_currentCategory forward, so the same category plays again.
            ChangeCaseState(c, true, true, Case.SpringStateTypeEnum.None, delegate()
            {
                Utils.DoWithDelay(this, ShowTime, () =>
                {

                    ChangeCaseState(c, false, true, Case.SpringStateTypeEnum.None, () =>
                    {
                        Utils.DoWithDelay(this, 0.5f, () =>
                        {
                            ShowGlobalStateCases(Categorys[m_currentCategory].Pictures, false, () =>
                            {
                                Utils.DoWithDelay(this, 0.5f, () =>
                                {
                                    ShowCasePhase();
                                });
                            });
                        });
                    });
                });
                OnFalse.Raise(gameObject);
            });
        }
    }

    private void ShowCasePhase()
    {
        // MotionParameters is indexed with Randomizer.RandomizedIndices(Cases.Count), so it needs
        // at least one entry per case, and each slot iterated later must already have a JointCase.
        if (m_currentCategory < Categorys.Count)
        {
            int[] indices = Randomizer.RandomizedIndices(Cases.Count);
            for (int i = 0; i < Cases.Count; i++)
            {
                Case _case = Cases[i];
                MotionParameterData data = MotionParameters[indices[i]];
                _case.Container.position = data.From.position;
                data.JointCase = _case;
            }
            int colState = Mathf.RoundToInt(Random.Range(0f, 4f));
            ShowGlobalStateCases(Categorys[m_currentCategory].Pictures, true, () =>
            {
                Utils.DoWithDelay(this, 0.5f, () =>
                {
                    ShowContentCase();
                });
            });
        }
    }
    private void ShowContentCase()
    {
        // This uses the float overload of Random.Range, then rounds. With three cases, a value in
        // [0, 2] maps to 0 below 0.5, 1 up to 1.5, and 2 above that, so the end cases are half as
        // likely as the middle one.
        m_currentCase = Mathf.RoundToInt(Random.Range(0f, Cases.Count - 1));
        Case c = Cases[m_currentCase];
        // Rounds a float in [0, 1] to 0 or 1, so the spring is Red or Blue and never None.
        m_currentColorState = Mathf.RoundToInt(Random.Range(0f, 1f));
        ChangeCaseState(c, true, false, (Case.SpringStateTypeEnum)m_currentColorState, delegate()
        {
            Utils.DoWithDelay(this, ShowTime, () =>
            {
                ChangeCaseState(c, false, false, (Case.SpringStateTypeEnum)m_currentColorState, () =>
                {
                    Utils.DoWithDelay(this, 0.5f, () =>
                    {
                        PermutatePhase();
                    });
                });
            });
        });
    }
    private void PermutatePhase()
    {
        // Fades everything out, moves each case to a newly shuffled Place while invisible, then
        // fades back in, so the player cannot see which case went where. OnPermutateCase below is
        // raised at once, before the fade ends.
        ShowCases(Categorys[m_currentCategory].Pictures, false, () =>
        {
            Utils.DoWithDelay(this, 0.5f, () =>
            {
                int[] indices = Randomizer.RandomizedIndices(Cases.Count);
                for (int i = 0; i < Cases.Count; i++)
                {
                    Case _case = Cases[i];
                    MotionParameterData data = MotionParameters[indices[i]];
                    _case.Container.position = data.Place.position;
                    data.JointCase = _case;
                }
                ShowCases(Categorys[m_currentCategory].Pictures, true, () =>
                {
                    for (int i = 0; i < Cases.Count; i++)
                    {
                        Cases[i].Container.collider.enabled = true;
                    }

                    if (!m_showHelp)
                    {
                        m_showHelp = true;
                        // m_currentCase still names the case that held the spring, now at its new
                        // place, so both help points mark it.
                        HelpPoint.SetPointPosition(0, Cases[m_currentCase].Container.position);
                        HelpPoint.SetPointPosition(1, Cases[m_currentCase].Container.position);
                        GEvents.ActionEvent<HelperLogic.ShowHelp>.Call(new HelperLogic.ShowHelp());
                    }
                });
            });
        });
        OnPermutateCase.Raise(gameObject);
    }

    /// <summary>
    /// On show, pictures turn opaque at once and cases tween to Place with a 0.5 s elastic ease. On
    /// hide, cases tween linearly to Out in 0.25 s, and pictures turn transparent only when the
    /// 0.75 s wait ends, after both tweens are done. In both cases the callback runs after that
    /// wait.
    /// </summary>
    private void ShowGlobalStateCases(List<exSprite> categoryPicture, bool show, System.Action callback)
    {
        if (show)
        {
            foreach (exSprite spr in categoryPicture)
            {
                spr.color = Utils.SetAlpha(spr.color, 1f);
            }
        }

        for (int i = 0; i < MotionParameters.Count; i++)
        {
            MotionParameterData data = MotionParameters[i];
            iTween.MoveTo(data.JointCase.Container.gameObject, Utils.Hash(
                "position", !show ? data.Out.position : data.Place.position,
                "time", !show ? 0.25f : 0.5f,
                "easetype", !show ? iTween.EaseType.linear : iTween.EaseType.easeOutElastic));
        }
        
        Utils.DoWithDelay(this, 0.75f, () =>
        {
            if (!show)
            {
                foreach (exSprite spr in categoryPicture)
                {
                    spr.color = Utils.SetAlpha(spr.color, 0f);
                }
            }
            callback();
        });

        if (show) OnShowCase.Raise(gameObject);
        else OnHideCase.Raise(gameObject);
    }
    private void ShowCases(List<exSprite> categoryPicture, bool show, System.Action callback)
    {
        // Gathers every case's base sprites and closed-state sprite, plus the category pictures,
        // so they all fade together over 0.25 s; the callback runs when the fade ends.
        List<exSprite> sprites = new List<exSprite>();
        foreach (Case c in Cases)
        {
            sprites.AddRange(c.Base.GetComponentsInChildren<exSprite>());
            sprites.Add(c.CloseState.GetComponent<exSprite>());
        }
        sprites.AddRange(categoryPicture);

        float firstValue = 0f;
        float finalValue = 1f;
        if (!show)
        {
            firstValue = 1f;
            finalValue = 0f;
        }

        Utils.DoAfter(this, MotionHelper.ChangeLinear(firstValue, finalValue, 0.25f, null, (value) =>
        {
            foreach (exSprite sprite in sprites)
            {
                sprite.color = Utils.SetAlpha(sprite.color, value);
            }
        }), () =>
        {
            callback();
        });
    }
    /// <summary>
    /// Cross-fades the open and closed sprites in opposite directions over 0.25 s. A non-empty case
    /// also shows the spring of colorState and fades it in or out, scaling its y from 0 to 1 when
    /// opening or from 1 to 0 when closing. The callback fires after that fade, or after a plain
    /// 0.25 s delay for an empty case.
    /// </summary>
    private void ChangeCaseState(Case c, bool open, bool empty, Case.SpringStateTypeEnum colorState, System.Action callback)
    {
        exSprite openState = c.OpenState.GetComponent<exSprite>();
        exSprite closeState = c.CloseState.GetComponent<exSprite>();
        float firstValue = 0f;
        float finalValue = 1f;
        if (!open)
        {
            firstValue = 1f;
            finalValue = 0f;
        }
        StartCoroutine(MotionHelper.ChangeLinear(firstValue, finalValue, 0.25f, null, (value) =>
        {
            openState.color = Utils.SetAlpha(openState.color, value);
        }));
        StartCoroutine(MotionHelper.ChangeLinear(finalValue, firstValue, 0.25f, null, (value) =>
        {
            closeState.color = Utils.SetAlpha(closeState.color, value);
        }));
        if (!empty)
        {
            // None matches no case and leaves both spring objects as they were. The Red and Blue
            // lookups need both types registered in SpringStateByType, or the indexer throws.
            switch (colorState)
            {
                case Case.SpringStateTypeEnum.Red:
                    c.SpringStateByType[Case.SpringStateTypeEnum.Red].SetActive(true);
                    c.SpringStateByType[Case.SpringStateTypeEnum.Blue].SetActive(false);
                    break;
                case Case.SpringStateTypeEnum.Blue:
                    c.SpringStateByType[Case.SpringStateTypeEnum.Blue].SetActive(true);
                    c.SpringStateByType[Case.SpringStateTypeEnum.Red].SetActive(false);
                    break;
            }

            List<exSprite> sprites = new List<exSprite>();
            sprites.AddRange(c.Spring.GetComponentsInChildren<exSprite>());
            Vector3 scaleSpring = c.Spring.localScale; 
            Utils.DoAfter(this, MotionHelper.ChangeLinear(firstValue, finalValue, 0.25f, null, (value) =>
            {
                foreach (exSprite sprite in sprites)
                {
                    sprite.color = Utils.SetAlpha(sprite.color, value);
                }
                // The y scale is set to the fade value itself, not scaled from the stored value,
                // so the spring's full height is a y scale of 1.
                scaleSpring.y = value;
                c.Spring.localScale = scaleSpring;
            }), () =>
            {
                callback();
            });
        }
        else
        {
            Utils.DoWithDelay(this, 0.25f, () =>
            {
                callback();
            });
        }
        // Closing raises OnCloseCase; opening raises OnOpenCase only when a spring is shown, so an
        // empty open raises neither.
        if (!open) 
            OnCloseCase.Raise(gameObject);
        else if (!empty) 
            OnOpenCase.Raise(gameObject);
    }
    #endregion
}
