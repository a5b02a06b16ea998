/*
 * Empty singleton component; all behaviour comes from SingletonMonoBehaviour.
 */
using UnityEngine;

public class SystemUiCtrl  : SingletonMonoBehaviour< SystemUiCtrl > {

}
