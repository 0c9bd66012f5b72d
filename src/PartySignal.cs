/*
 * Declares the party scene's StrangeIoC signals; the two GameCharacterID and bool signals carry a
 * character and an on or off flag.
 */
using UnityEngine;

public class PartyShowPlaySignal : strange.extensions.signal.impl.Signal { }

public class PartyBuildSignal : strange.extensions.signal.impl.Signal<PartyCategory, int> { }

public class PartyCharacterEnableSignal : strange.extensions.signal.impl.Signal<GameCharacterID, bool> { }

public class PartyCharacterPlayHatSignal : strange.extensions.signal.impl.Signal<GameCharacterID, bool> { }

public class PartyCategoryFinishSignal : strange.extensions.signal.impl.Signal<PartyCategory> { }
