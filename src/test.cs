/*
 * Declares an animator state behaviour that overrides none of its callbacks.
 */
using UnityEngine;

public class test : StateMachineBehaviour
{



}
