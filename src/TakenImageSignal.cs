/*
 * Declares four signals that each pass one value to their listeners: item data for the colour bar,
 * a show flag, and a dress type in two of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DressColorInitSignal : strange.extensions.signal.impl.Signal<CCDressItemData>
{

}

public class DressColorBarShowSignal : strange.extensions.signal.impl.Signal<bool>
{

}

public class DressSceneChangeDress : strange.extensions.signal.impl.Signal<DressType>
{

}

public class DressSceneCategoryBtnClick : strange.extensions.signal.impl.Signal<DressType>
{

}
