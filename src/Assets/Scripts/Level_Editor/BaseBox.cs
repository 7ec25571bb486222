/*
 * Base pickup box; subclasses override apply_box_effect, which does nothing here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseBox : MonoBehaviour
{
    public virtual void apply_box_effect(IList<CharacterBaseBehavior> unitApply)
    {

    }

}
