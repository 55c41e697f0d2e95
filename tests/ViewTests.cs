// The plain views (J147-J160): each works as the program joins it. Its own components (sliders,
// touchables, drag areas, rotators, inventory targets) list the view as a listener, and the event each
// dispatches enables what comes next. Open/Close come from Level.OpenView and the back button.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ViewTests : GameTest {
	// A view at the level's next index, its pose camera off, each view above the last.
	static T V<T>(Level l) where T : View {
		// Naming the object after its type lets asserts and taps find it; the id is the view count
		// before appending, so views[id] is this view and ids run 0, 1, 2 in creation order.
		T v = Make<T>(typeof(T).Name, l);
		v.id = l.views.Length;
		// Views are spaced 1.5 apart from y 0.5: id 0 at 0.5, id 1 at 2, id 2 at 3.5.
		v.transform.localPosition = new Vector3(0, v.id * 1.5f + 0.5f, 0);
		v.camera = Make<Camera>("pose", v);
		// The pose camera is switched off so it does not render; it only marks a point 10 units
		// behind the view.
		v.camera.enabled = false;
		v.camera.transform.localPosition = new Vector3(0, 0, -10);
		// Append builds a new sequence, so the level's array is replaced rather than grown in
		// place.
		l.views = l.views.Append(v).ToArray();
		return v;
	}

	/// <summary>
	/// Fills the level with plain views up to count, so the next V gets id count, and any fixed id
	/// a view opens (6, 27) exists.
	/// </summary>
	static void Pad(Level l, int count) {
		while (l.views.Length < count) V<View>(l);
	}

	// A part inside view v (in front of it, side by side) that reports to it; the enabled ones are in
	// the level's components.
	static T P<T>(Level l, View v, string name, bool on = true) where T : BaseComponent {
		T c = Make<T>(name, v);
		// Parts are spread 0.7 apart by the view's child count, all one unit in front of it at z
		// −1.
		c.transform.localPosition = new Vector3(v.transform.childCount * 0.7f - 3f, 0, -1);
		// Listing the view as the only listener sends the part's events to that view.
		c.listeners = new[] { v.gameObject };
		c.isEnabled = on;
		c.gameObject.AddComponent<MeshRenderer>();
		// Only enabled parts join level.components; disabled ones are expected to be switched on
		// by their view as the chain advances.
		if (on) l.components = l.components.Append(c).ToArray();
		return c;
	}

	// A touchable that reacts to a tap (Normal) or, given an item, to that item (UseTarget).
	static Touchable T(Level l, View v, string name, bool on = true, bool stays = false, string item = null) {
		Touchable t = P<Touchable>(l, v, name, on);
		// With an item the touchable reacts only to that item dropped on it; without one it reacts
		// to a tap.
		t.touchableType = item == null ? Touchable.TouchableType.Normal : Touchable.TouchableType.UseTarget;
		t.itemId = item;
		// destroyAfterAction is the inverse of stays, so by default a touched part is destroyed,
		// which is why some asserts compare a reference with null.
		t.destroyAfterAction = !stays;
		return t;
	}

	static Slider S(Level l, View v, string name, bool on = true) {
		Slider s = P<Slider>(l, v, name, on);
		// The slider runs one unit up from where P placed it and snaps only to its two ends,
		// progress 0 or 1.
		s.startPosition = s.transform.localPosition;
		s.endPosition = s.startPosition + Vector3.up;
		s.snap = true;
		s.snapPositions = new[] { 0f, 1f };
		return s;
	}

	static Rotator R(Level l, View v, string name, float min, float max, bool on = false) {
		// Rotators start disabled unless on is passed, so most wait to be enabled by their view.
		Rotator r = P<Rotator>(l, v, name, on);
		r.minAngle = min;
		r.maxAngle = max;
		return r;
	}

	static void Touch(Component c) {
		// Tap must report a hit, so a part that cannot be tapped fails the test here instead of
		// being silently skipped.
		Assert.True(Host.Tap(c.gameObject));
		Wait(0.1f);
	}

	// Presses on c, moves the pointer by the screen offset in 10 frames, holds a second, lets go.
	static void Drag(Component c, Vector3 by) {
		// The pointer moves a tenth of the offset on each frame for ten frames, then holds one
		// second so the part can settle before release.
		Host.MouseDown(c.gameObject);
		Vector3 from = Input.mousePosition, to = from + by;
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
			Host.Step();
		}
		Wait(1);
		// The drag may destroy the part, so MouseUp is sent only if it still exists; a destroyed
		// Unity object converts to false.
		if (c) Host.MouseUp(c.gameObject);
		Wait(0.5f);
	}

	/// <summary>
	/// The offset is the screen distance from the slider's current world position to the point at
	/// progress along start→end in its parent's space; LerpUnclamped lets 1.5 overshoot the end by
	/// half a unit.
	/// </summary>
	static void Slide(Slider s, float progress) =>
		Drag(s, Camera.main.WorldToScreenPoint(s.transform.parent.TransformPoint(Vector3.LerpUnclamped(s.startPosition, s.endPosition, progress)))
			- Camera.main.WorldToScreenPoint(s.transform.position));

	// Drags the inventory item (the scene's EventTrigger calls its pointer methods) of that type (collected first if absent) onto the target and drops it.
	static void Use(string type, Component target) {
		// A missing item is collected first and given 1.5 s to arrive in the inventory before it
		// is dragged to the target's screen point.
		if (Inventory.instance.GetItemOfType(type) == null) {
			Inventory.instance.CollectItem(type);
			Wait(1.5f);
		}
		DragItem(Inventory.instance.GetItemOfType(type), Camera.main.WorldToScreenPoint(target.transform.position));
	}

	static void Open(View v) {
		// The view is opened through the level, as the game opens it, followed by a wait for the
		// transition.
		Level.instance.OpenView(v.id);
		Wait(1.5f);
	}

	static void Back() {
		Tap("backButton");
		Wait(1.5f);
	}

	static List<int> Opened() {
		List<int> ids = new List<int>();
		// The handler stays subscribed and records every OpenView id raised from now on, so tests
		// call this just before the step they check.
		EventManager.OnLevelEvent += (type, level, id) => { if (type == EventManager.LevelEventType.OpenView) ids.Add((int)id); };
		return ids;
	}

	/// <summary>
	/// A sound counts as played when any AudioSource on the sound manager holds a clip whose name
	/// starts with id; it does not check whether the clip is still playing.
	/// </summary>
	static bool Played(string id) =>
		Sounds.instance.GetComponents<AudioSource>().Any(a => a.clip != null && a.clip.name.StartsWith(id));

	/// <summary>
	/// Sets a private instance field by name; a misspelled name makes GetField return null, and the
	/// SetValue call then throws.
	/// </summary>
	static void Set(object o, string field, object value) =>
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

	/// <summary>
	/// The unsigned angle in degrees (0 to 180) between the local rotation and identity, with no
	/// axis given.
	/// </summary>
	static float Angle(GameObject g) => Quaternion.Angle(Quaternion.identity, g.transform.localRotation);

	[Fact]
	public void FishermanAndContainerViews() { // J147
		FishermanView fv = null;
		ContainerView cv = null;
		Fisherman giver = null;
		Slider slider = null;
		Play<Level>(11, l => {
			fv = V<FishermanView>(l);
			fv.fisherManAnimator = fv.gameObject.AddComponent<Animator>();
			fv.fisherMan = P<Character>(l, fv, "fisherman", false);
			// The Fisherman part is named after the item it expects, and its key starts inactive
			// with a Floatable.
			giver = P<Fisherman>(l, fv, "Key01");
			giver.itemToGive = "Coconut01";
			giver.animator = fv.fisherManAnimator;
			giver.key = T(l, fv, "key");
			giver.key.gameObject.AddComponent<Floatable>();
			giver.key.gameObject.SetActive(false);
			cv = V<ContainerView>(l);
			slider = S(l, cv, "slider");
			cv.leftDoor = P<DragArea>(l, cv, "woodenChestDoor002", false);
			cv.rightDoor = P<DragArea>(l, cv, "woodenChestDoor001", false);
			cv.leftDoorObj = Go("leftDoorObj", cv);
			cv.rightDoorObj = Go("rightDoorObj", cv);
			cv.handle = T(l, cv, "handle", false);
		});
		// Giving the coconut to the giver is expected to enable the fisherman character.
		Use("Coconut01", giver);
		Assert.True(fv.fisherMan.isEnabled);
		Open(fv);
		// The animator's interacting flag follows the view: true while it is open, false after the
		// back button.
		Assert.Equal(true, fv.fisherManAnimator.values["interacting"]);
		Back();
		Assert.Equal(false, fv.fisherManAnimator.values["interacting"]);

		// Sliding to the end destroys the slider and enables both door drag areas.
		Slide(slider, 1);
		Assert.True(slider == null && cv.leftDoor.isEnabled && cv.rightDoor.isEnabled);
		// A 2400-pixel drag opens the right door, but the handle stays off until the left door is
		// dragged open as well; the right door ends 135 − 4.44 degrees from identity.
		Drag(cv.rightDoor, new Vector3(2400, 0, 0));
		Assert.True(cv.rightDoorOpen && !cv.handle.isEnabled);
		Drag(cv.leftDoor, new Vector3(-2400, 0, 0));
		Assert.True(cv.leftDoorOpen && cv.handle.isEnabled);
		Assert.Equal(135f - 4.44f, Angle(cv.rightDoorObj), 1);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HelmetAndShaftSubViews() { // J148
		HelmetView hv = null;
		ShaftSubView sv = null;
		Touchable plate3 = null, hatch = null;
		Play<Level>(11, l => {
			hv = V<HelmetView>(l);
			hv.oxygenTank = Go("oxygenTank", hv);
			plate3 = T(l, hv, "plate003");
			hv.plate02 = T(l, hv, "plate002", false);
			hv.plate01 = T(l, hv, "plate001", false);
			hv.helmet = T(l, hv, "helmet", false);
			sv = V<ShaftSubView>(l);
			sv.gem = Go("gem", sv, false);
			hatch = T(l, sv, "hatchCap");
		});
		// plate001 touched out of order leaves the helmet off; only the order 003, 002, 001
		// enables it, and touching the helmet then destroys the oxygen tank.
		Touch(hv.plate01);
		Assert.False(hv.helmet.isEnabled);
		Touch(plate3);
		Touch(hv.plate02);
		Touch(hv.plate01);
		Assert.True(hv.helmet.isEnabled);
		Touch(hv.helmet);
		Assert.True(hv.oxygenTank == null);

		// The gem's start is recorded first: after the hatch it is active and raised, and 0.6 s
		// later it is back within 0.001 of the start, with stoneImpact2 played.
		Vector3 at = sv.gem.transform.position;
		Touch(hatch);
		Assert.True(sv.gem.activeSelf && sv.gem.transform.position.y > at.y);
		Wait(0.6f);
		Assert.True(Vector3.Distance(at, sv.gem.transform.position) < 0.001f && Played("stoneImpact2"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void VaseShellAndSubmarineViews() { // J149
		VaseView vv = null;
		ShellView sh = null;
		SubmarineView sub = null;
		Touchable vase1 = null, vase2 = null;
		Play<Level>(11, l => {
			vv = V<VaseView>(l);
			vase1 = T(l, vv, "vase001", item: "Hammer03");
			vase2 = T(l, vv, "vase002", item: "Hammer03");
			// Both vases keep the hammer after use, yet once the second vase is done the hammer is
			// expected to be gone from the inventory.
			vase1.removeUsedItem = vase2.removeUsedItem = false;
			vv.photo = T(l, vv, "photo", false);
			vv.wrench = T(l, vv, "wrench", false);
			sh = V<ShellView>(l);
			sh.shellTop = T(l, sh, "shell", false, true, "Crowbar03");
			sh.shellTapReactTarget = T(l, sh, "shellTapReactTarget", stays: true);
			sh.bolt = T(l, sh, "bolt", false);
			sh.pearl = T(l, sh, "pearl", false);
			sh.photo = T(l, sh, "photo", false);
			sh.pearlJump = Make<Jump>("pearlModel", sh);
			sub = V<SubmarineView>(l);
			sub.subviewBaseTarget = T(l, sub, "submarine", stays: true);
			sub.subviewTargets = new[] { T(l, sub, "engineTarget", false, false, "Engine03"), T(l, sub, "enginePropellerTarget", false, false, "PropellerEngine03") };
			Pad(l, 6);
			sub.propellerView = V<PropellerView>(l);
			sub.propellerView.engine = Go("engine", sub.propellerView, false);
		});
		Use("Hammer03", vase1);
		Assert.True(vv.photo.isEnabled && !vv.wrench.isEnabled && Inventory.instance.GetItemOfType("Hammer03") != null);
		Use("Hammer03", vase2);
		Assert.True(vv.wrench.isEnabled && Inventory.instance.GetItemOfType("Hammer03") == null);

		Open(sh);
		// The crowbar on the shell top enables the bolt and the pearl, and destroys the tap-react
		// target.
		Use("Crowbar03", sh.shellTop);
		Assert.True(sh.bolt.isEnabled && sh.pearl.isEnabled && sh.shellTapReactTarget == null);
		Touch(sh.pearl);
		Assert.True(sh.photo.isEnabled);
		Back();

		// The recorder is attached before opening, so it sees the submarine's own id and then 6,
		// the propeller view reached by using Engine03.
		List<int> opened = Opened();
		Open(sub);
		Use("Engine03", sub.subviewTargets[0]);
		Wait(1);
		Assert.True(sub.propellerView.engine.activeSelf);
		Assert.Equal(new[] { sub.id, 6 }, opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BoxWoodenBarAndGirlViews() { // J150
		BoxView bv = null;
		WoodenBarView wv = null;
		GirlView gv = null;
		Touchable bar = null, planks = null, stick = null;
		Play<Level>(11, l => {
			bv = V<BoxView>(l);
			bv.redBoxTop = Go("redBoxTop", bv);
			bar = T(l, bv, "woodenBar");
			bv.openRedBox = T(l, bv, "openRedBox", false);
			bv.boxItems = new[] { T(l, bv, "item1", false), T(l, bv, "item2", false) };
			wv = V<WoodenBarView>(l);
			wv.planksObj = Go("planks", wv);
			planks = T(l, wv, "woodenBarTarget");
			gv = V<GirlView>(l);
			gv.girl = P<Character>(l, gv, "girl", false);
			stick = T(l, gv, "hairStick");
		});
		// openRedBox is enabled only after about 0.6 s, with the lid at 8 degrees; touching it
		// swings the lid to 90 and enables both box items within 2 s.
		Touch(bar);
		Assert.False(bv.openRedBox.isEnabled);
		Wait(0.6f);
		Assert.True(bv.openRedBox.isEnabled);
		Assert.Equal(8f, Angle(bv.redBoxTop), 1);
		Touch(bv.openRedBox);
		Wait(2);
		Assert.True(bv.boxItems.All(t => t.isEnabled));
		Assert.Equal(90f, Angle(bv.redBoxTop), 1);

		// The planks rise on touch and are back at the start 0.8 s later, with woodImpact3 played.
		Vector3 at = wv.planksObj.transform.position;
		Touch(planks);
		Assert.True(wv.planksObj.transform.position.y > at.y);
		Wait(0.8f);
		Assert.True(Vector3.Distance(at, wv.planksObj.transform.position) < 0.001f && Played("woodImpact3"));

		Touch(stick);
		// The hair stick enables the girl and sets her state to 2.
		Assert.True(gv.girl.isEnabled);
		Assert.Equal(2, gv.girl.state);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BedDrawerAndPaintingViews() { // J151
		BedView bed = null;
		DrawerView dv = null;
		PaintingView pv = null;
		Touchable keyTarget = null;
		Play<Level>(11, l => {
			bed = V<BedView>(l);
			bed.blanket = Go("blanket", bed);
			bed.blanketSlider = S(l, bed, "blanketSlider");
			bed.paintingViewTarget = T(l, bed, "PaintingViewTarget");
			bed.paintingViewTarget.hintEnabled = false;
			bed.rope = T(l, bed, "rope");
			bed.pillow1 = T(l, bed, "pillow001", false);
			bed.pillow2 = T(l, bed, "pillow002", false);
			bed.glimpse = T(l, bed, "glimpse", false);
			dv = V<DrawerView>(l);
			dv.drawer = Go("drawer", dv);
			dv.key = T(l, dv, "keyDrawerUsed", false, true);
			dv.hooks = T(l, dv, "hooks", false);
			keyTarget = T(l, dv, "keyTarget");
			pv = V<PaintingView>(l);
			pv.painting = S(l, pv, "painting");
			pv.safeTouch = T(l, pv, "safeTouch", false);
		});
		Open(bed);
		// The painting target's hint follows the bed view: on while the view is open, off after
		// back.
		Assert.True(bed.paintingViewTarget.hintEnabled);
		Back();
		Assert.False(bed.paintingViewTarget.hintEnabled);
		Assert.False(bed.pillow1.isEnabled);
		// Sliding the blanket enables pillow001 and flattens the blanket's y scale to about
		// 0.0123; the pillows must then be touched in order before the glimpse turns on.
		Slide(bed.blanketSlider, 1);
		Assert.True(bed.pillow1.isEnabled);
		Assert.Equal(0.0123139f, bed.blanket.transform.localScale.y, 3);
		Touch(bed.pillow1);
		Assert.True(bed.pillow2.isEnabled && !bed.glimpse.isEnabled);
		Touch(bed.pillow2);
		Assert.True(bed.glimpse.isEnabled);

		// The key target enables the drawer key after about 1.2 s; using the key moves the drawer
		// to y 3.0561 and enables the hooks.
		Touch(keyTarget);
		Wait(1.2f);
		Assert.True(dv.key.isEnabled);
		Touch(dv.key);
		Wait(1.5f);
		Assert.Equal(3.0561f, dv.drawer.transform.localPosition.y, 3);
		Assert.True(dv.hooks.isEnabled);

		// A full slide of the painting enables safeTouch and disables the painting itself.
		Slide(pv.painting, 1);
		Assert.True(pv.safeTouch.isEnabled && !pv.painting.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SchoolViews() { // J152
		DoorsView doors = null;
		CurtainView cv = null;
		MarkView mk = null;
		SchoolDeskView desk = null;
		Touchable bagTop = null, cylinder = null, phone = null, deskTop = null, markTarget = null;
		Play<Level>(11, l => {
			doors = V<DoorsView>(l);
			doors.curtainInteractable = Make<Interactable>("curtain", doors);
			doors.curtainInteractable.collider = doors.curtainInteractable.gameObject.AddComponent<BoxCollider>();
			doors.curtainInteractable.isEnabled = doors.curtainInteractable.isActivated = false;
			cv = V<CurtainView>(l);
			cv.curtain = Go("curtainModel", cv);
			cv.curtainSlider = S(l, cv, "curtainSlider");
			BagView bag = V<BagView>(l);
			bag.bagPart = Go("bagPart", bag);
			bag.bagPart2 = Go("bagPart2", bag);
			cylinder = bag.cylinder = T(l, bag, "cylinder", false);
			bagTop = T(l, bag, "bagTop");
			PhoneView pv = V<PhoneView>(l);
			phone = pv.startCutSceneTarget = T(l, pv, "startCutSceneTarget");
			desk = V<SchoolDeskView>(l);
			desk.targetComponent = T(l, desk, "markTarget", false);
			deskTop = T(l, desk, "deskTop002");
			mk = V<MarkView>(l);
			mk.openViewInteractable = Make<Interactable>("markHotspot", mk);
			mk.ground = Go("ground", mk);
			mk.mark = Go("mark", mk);
			mk.openCloseUpTarget = T(l, mk, "closeUp", false);
			mk.glimpse = T(l, mk, "glimpse", false);
			mk.key = T(l, mk, "key", false);
			mk.key.hintEnabled = mk.glimpse.hintEnabled = false;
			markTarget = T(l, mk, "markTarget");
			Pad(l, 28);
		});
		// Called directly, the method must both enable and activate the curtain hotspot.
		doors.ActivateCurtainInteractable();
		Assert.True(doors.curtainInteractable.isEnabled && doors.curtainInteractable.isActivated);

		// Overshooting to 1.5 disables the curtain slider and shrinks the curtain's y scale below
		// 0.25.
		Slide(cv.curtainSlider, 1.5f);
		Assert.False(cv.curtainSlider.isEnabled);
		Assert.True(cv.curtain.transform.localScale.y < 0.25f);

		Touch(bagTop);
		Assert.True(cylinder.isEnabled);

		Touch(deskTop);
		Assert.True(desk.targetComponent.isEnabled);

		// The mark target hides the ground and the mark, enables the close-up, sets the hotspot's
		// reactionId to "33", and turns on hints for the key and the glimpse.
		Touch(markTarget);
		Assert.True(mk.openCloseUpTarget.isEnabled && !mk.ground.activeSelf && !mk.mark.activeSelf);
		Assert.Equal("33", mk.openViewInteractable.reactionId);
		Assert.True(mk.key.hintEnabled && mk.glimpse.hintEnabled);

		// The phone's cut-scene target is expected to open exactly view 27, which exists only
		// because of Pad(l, 28).
		List<int> opened = Opened();
		Touch(phone);
		Assert.Equal(new[] { 27 }, opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CabinetsAndPianoViews() { // J153
		CabinetsView cab = null;
		PianoView pv = null;
		Slider door4 = null, door2 = null, pianoDoor = null;
		Touchable book27 = null, book26 = null, handleTarget = null;
		Play<Level>(11, l => {
			cab = V<CabinetsView>(l);
			door4 = S(l, cab, "cabinetDoor004");
			door2 = S(l, cab, "cabinetDoor002");
			book27 = T(l, cab, "book027");
			book26 = T(l, cab, "book026");
			cab.glimpse = T(l, cab, "glimpse", false);
			cab.fuse = T(l, cab, "fuse", false);
			cab.fuse1 = T(l, cab, "fuse1", false);
			cab.fuse2 = T(l, cab, "fuse2", false);
			pv = V<PianoView>(l);
			pv.book = S(l, pv, "book");
			// S already fixed startPosition, so this raise puts the book halfway along its range,
			// and Slide(pv.book, 1) drags only the remaining half unit.
			pv.book.transform.localPosition += Vector3.up * 0.5f;
			pv.puzzleTouch = T(l, pv, "puzzleTouch", false);
			pianoDoor = S(l, pv, "pianoDoor");
			pv.cylinderTarget = T(l, pv, "cylinderTarget", false);
			handleTarget = T(l, pv, "handleTarget");
			pv.handle = R(l, pv, "pianoHandleUsed", 0, 90);
			pv.handle.hintEnabled = false;
		});
		// Door 004 reveals the glimpse and disables itself but leaves the fuse off; door 002
		// enables the fuse; book027 must come before book026 enables fuse2.
		Slide(door4, 1);
		Assert.True(cab.glimpse.isEnabled && !door4.isEnabled && !cab.fuse.isEnabled);
		Slide(door2, 1);
		Assert.True(cab.fuse.isEnabled);
		Touch(book27);
		Assert.True(cab.fuse1.isEnabled && !cab.fuse2.isEnabled);
		Touch(book26);
		Assert.True(cab.fuse2.isEnabled);

		Assert.False(pv.puzzleTouch.isEnabled);
		Slide(pv.book, 1);
		Assert.True(pv.puzzleTouch.isEnabled && !pv.book.isEnabled);
		Slide(pianoDoor, 1);
		Assert.True(pv.cylinderTarget.isEnabled);
		// The cylinder target turns on the handle's hint; the handle target enables the 0–90
		// rotator after 1 s, at x 0.1153.
		Touch(pv.cylinderTarget);
		Assert.True(pv.handle.hintEnabled);
		Touch(handleTarget);
		Wait(1);
		Assert.True(pv.handle.isEnabled);
		Assert.Equal(0.1152887f, pv.handle.transform.localPosition.x, 4);
		// A 20-degree turn plays pianoTune, and half a second later the handle rests at 90, its
		// maximum.
		Turn(pv.handle, 20);
		Assert.True(Played("pianoTune"));
		Wait(0.5f);
		Assert.Equal(90f, pv.handle.currentAngle);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CrateStoneHolderAndStatueViews() { // J154
		CrateView crate = null;
		StoneHolderView sh = null;
		StatueCloseUpView st = null;
		Slider cyl = null;
		Play<Level>(11, l => {
			crate = V<CrateView>(l);
			cyl = S(l, crate, "crateCapCyl");
			crate.crateCap = T(l, crate, "crate", false, true);
			crate.greenCrystal = T(l, crate, "greenCrystal", false);
			sh = V<StoneHolderView>(l);
			sh.doorLock = R(l, sh, "lock", -270, 0, true);
			sh.door = T(l, sh, "door", false, true);
			sh.cube = T(l, sh, "cube", false);
			st = V<StatueCloseUpView>(l);
			st.playerModel = Go("playerModel", st);
			st.statueFloatable = Make<Floatable>("statue", st);
			st.isFloating = true;
		});
		// Sliding the cap cylinder destroys it and enables the crate cap; the green crystal turns
		// on only after the cap is touched and 0.3 s has passed.
		Slide(cyl, 1);
		Assert.True(cyl == null && crate.crateCap.isEnabled && !crate.greenCrystal.isEnabled);
		Touch(crate.crateCap);
		Wait(0.3f);
		Assert.True(crate.greenCrystal.isEnabled);

		// The lock's range is −270 to 0: a −60 turn leaves targetAngle at 0 and the door shut,
		// while a further −200 turn ends at −270, enabling the door and disabling the lock.
		Turn(sh.doorLock, -60);
		Assert.Equal(0f, sh.doorLock.targetAngle);
		Assert.False(sh.door.isEnabled);
		Turn(sh.doorLock, -200);
		Assert.True(sh.door.isEnabled && !sh.doorLock.isEnabled);
		Assert.Equal(-270f, sh.doorLock.currentAngle);
		Touch(sh.door);
		Assert.True(sh.cube.isEnabled);

		// While the statue close-up is open the player model is hidden and the floating statue
		// holds still; after back the player shows again and the statue moves.
		Open(st);
		Vector3 at = st.statueFloatable.transform.localPosition;
		Wait(0.5f);
		Assert.False(st.playerModel.activeSelf);
		Assert.Equal(at, st.statueFloatable.transform.localPosition);
		Back();
		Assert.True(st.playerModel.activeSelf);
		Assert.NotEqual(at, st.statueFloatable.transform.localPosition);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GongMonkStoveAndCupsViews() { // J155
		StoveView sv = null;
		OldMonkView om = null;
		CupsView cups = null;
		Touchable gong = null, hint = null, water = null, stove = null, stove1 = null, cupsTarget = null;
		Play<Level>(11, l => {
			GongView gv = V<GongView>(l);
			gong = T(l, gv, "gongTarget");
			om = V<OldMonkView>(l);
			om.oldMonk = P<Character>(l, om, "oldMonk", false);
			hint = T(l, om, "objHint");
			sv = V<StoveView>(l);
			sv.waterBucket = Go("bucket", sv).transform;
			sv.teapotUsed = Go("teapotUsed", sv, false);
			sv.blueTeapotWater = Go("blueTeapotWater", sv);
			sv.steamPS = Make<ParticleSystem>("steam", sv);
			sv.steamTeaPS = Make<ParticleSystem>("steamTea", sv);
			sv.tea = T(l, sv, "tea", false);
			water = T(l, sv, "waterTarget");
			stove = T(l, sv, "stoveTarget");
			stove1 = T(l, sv, "stoveTarget (1)");
			cups = V<CupsView>(l);
			cups.fullCup = T(l, cups, "fullCup", false);
			cupsTarget = T(l, cups, "cupsTarget");
		});
		// The gong sound comes with a delay: it has not played right after the touch, but has 2 s
		// later.
		Touch(gong);
		Assert.False(Played("gong"));
		Wait(2);
		Assert.True(Played("gong"));

		Touch(hint);
		Assert.True(om.oldMonk.isEnabled);

		// The water target puts TeapotWater08 in the inventory, and the first stove target starts
		// the steam.
		Touch(water);
		Wait(1.5f);
		Assert.NotNull(Inventory.instance.GetItemOfType("TeapotWater08"));
		Touch(stove);
		Wait(0.5f);
		Assert.True(sv.steamPS.isPlaying);
		// The second stove target shows teapotUsed at once; a second later it enables the tea,
		// hides the blue water, and swaps the plain steam for the tea steam.
		Touch(stove1);
		Assert.True(sv.teapotUsed.activeSelf && !sv.tea.isEnabled);
		Wait(1);
		Assert.True(sv.tea.isEnabled && !sv.blueTeapotWater.activeSelf && !sv.steamPS.isPlaying && sv.steamTeaPS.isPlaying);

		Touch(cupsTarget);
		Assert.True(cups.fullCup.isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LanternAndWheelViews() { // J156
		LanternView lv = null;
		WheelView wv = null;
		WheelSliderView ws = null;
		Touchable toolTarget = null, wheelDoor = null, wheelTarget = null;
		Play<Level>(11, l => {
			lv = V<LanternView>(l);
			toolTarget = T(l, lv, "toolTarget");
			lv.toolUsed = Go("toolUsed", lv, false);
			lv.tool = R(l, lv, "lanternToolUsed001", 0, 90);
			lv.cap = Go("cap", lv);
			lv.cap.AddComponent<MeshRenderer>();
			lv.lanternTop = S(l, lv, "lanternTop", false);
			lv.ball = T(l, lv, "ball", false);
			wv = V<WheelView>(l);
			wheelDoor = T(l, wv, "wheelDoor", stays: true);
			wv.wheelItem = T(l, wv, "wheelItem", false);
			ws = V<WheelSliderView>(l);
			ws.wheel = R(l, ws, "wheel", -360, 0);
			ws.wheelHolder = Go("wheelHolder", ws);
			wheelTarget = T(l, ws, "wheelTarget");
		});
		// The tool target shows toolUsed, enables the tool rotator and reparents the cap under it,
		// so the cap turns with the tool.
		Touch(toolTarget);
		Wait(0.7f);
		Assert.True(lv.toolUsed.activeSelf && lv.tool.isEnabled);
		Assert.Equal(lv.tool.transform, lv.cap.transform.parent);
		// A 120-degree turn, past the 90 maximum, destroys the tool, hides the cap, enables the
		// lantern top and gives LanternTool09.
		Turn(lv.tool, 120);
		Assert.True(lv.tool == null && !lv.cap.activeSelf && lv.lanternTop.isEnabled);
		Assert.NotNull(Inventory.instance.GetItemOfType("LanternTool09"));
		Slide(lv.lanternTop, 1);
		Assert.True(lv.ball.isEnabled);
		Wait(0.3f);
		Assert.True(lv.lanternTop == null);

		Touch(wheelDoor);
		Wait(0.1f);
		Assert.True(wv.wheelItem.isEnabled);

		Touch(wheelTarget);
		Wait(1.2f);
		Assert.True(ws.wheel.isEnabled);
		// −180 is half of the wheel's −360..0 range, so the holder's z is expected halfway between
		// −5.914014 and −6.198.
		Turn(ws.wheel, -180);
		Assert.Equal(Mathf.Lerp(-5.914014f, -6.198f, 0.5f), ws.wheelHolder.transform.localPosition.z, 3);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BarViews() { // J157
		BarView bv = null;
		BarClosedOffView bc = null;
		Touchable lever = null;
		Play<Level>(11, l => {
			bv = V<BarView>(l);
			bv.lever = Go("lever", bv);
			lever = T(l, bv, "leverTouch");
			bc = V<BarClosedOffView>(l);
			bc.barman = P<Barman>(l, bc, "barman");
		});
		// The lever turns to 90 degrees within 0.7 s and plays LeverPulled.
		Touch(lever);
		Wait(0.7f);
		Assert.Equal(90f, Angle(bv.lever), 1);
		Assert.True(Played("LeverPulled"));

		Open(bc);
		// The barman's state is 3 while the closed-off view is open and goes back to 0 after the
		// back button.
		Assert.Equal(3, bc.barman.state);
		Back();
		Assert.Equal(0, bc.barman.state);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Level11Views() { // J158
		Girl01View g1 = null;
		Girl02View g2 = null;
		Girl03View g3 = null;
		LockDoorsView ld = null;
		PurseView pv = null;
		TreasureView tv = null;
		Touchable key = null, desk = null, written = null, bagLock = null, starfish = null, pillow = null, keyTarget = null;
		Touchable[] pieces = null;
		Play<Level>(11, l => {
			g1 = V<Girl01View>(l);
			g1.girl = P<Character>(l, g1, "girl1", false);
			key = T(l, g1, "key");
			g2 = V<Girl02View>(l);
			desk = T(l, g2, "deskTop", stays: true);
			g2.piece = T(l, g2, "piece", false);
			g2.notebook = T(l, g2, "notebook", false);
			g3 = V<Girl03View>(l);
			g3.girl = P<Character>(l, g3, "girl3", false);
			written = T(l, g3, "hintWritten");
			ld = V<LockDoorsView>(l);
			// The item ids this view checks are private fields, so they are set by reflection to
			// match its two piece targets.
			Set(ld, "pieceId1", "Piece11a");
			Set(ld, "pieceId2", "Piece11b");
			ld.door1 = Go("doorModel1", ld);
			ld.door2 = Go("doorModel2", ld);
			ld.card = Go("card", ld);
			ld.pieceTarget1 = T(l, ld, "door1", false, false, "Piece11a");
			ld.pieceTarget2 = T(l, ld, "door2", false, false, "Piece11b");
			ld.pieceTarget1.targetObject = Go("piece1", ld, false);
			ld.pieceTarget2.targetObject = Go("piece2", ld, false);
			ld.cardTarget = T(l, ld, "cardTarget", false, false, "Keycard11");
			ld.lockTouch = T(l, ld, "lockTouch", false);
			ld.cardLockView = V<View>(l);
			ld.cardLockView.hintEnabled = false;
			pv = V<PurseView>(l);
			bagLock = T(l, pv, "bagLock", stays: true);
			pv.bagTop = T(l, pv, "bagCap", false, true);
			pv.paper = T(l, pv, "bagPaper", false, true);
			pv.card = T(l, pv, "card", false);
			StarFishView sf = V<StarFishView>(l);
			starfish = T(l, sf, "starfish");
			SunbedView sb = V<SunbedView>(l);
			pillow = T(l, sb, "sunBedPillow001");
			tv = V<TreasureView>(l);
			tv.key = Go("treasureKey", tv);
			tv.lockBottom = Go("lockBottom", tv);
			tv.lockFull = Go("lockFull", tv);
			keyTarget = T(l, tv, "keyTarget");
			tv.chest = T(l, tv, "chestTouch", false, true);
			sf.piece = T(l, sf, "piece", false);
			sb.piece = T(l, sb, "piece", false);
			tv.piece = T(l, tv, "piece", false);
			pieces = new[] { sf.piece, sb.piece, tv.piece };
		});
		Touch(key);
		Assert.True(g1.girl.isEnabled);
		Touch(desk);
		Wait(0.4f);
		Assert.True(g2.piece.isEnabled && g2.notebook.isEnabled);
		Touch(written);
		Assert.True(g3.girl.isEnabled);
		Assert.Equal(5, g3.girl.state);

		// Piece11a shows the first piece and enables the second target; with both pieces placed
		// the card target turns on and door1 opens to 70 degrees; the keycard enables the lock
		// touch and the card-lock view's hint.
		Open(ld);
		Use("Piece11a", ld.pieceTarget1);
		Assert.True(ld.pieceTarget1.targetObject.activeSelf && ld.pieceTarget2.isEnabled);
		Use("Piece11b", ld.pieceTarget2);
		Wait(1);
		Assert.True(ld.cardTarget.isEnabled);
		Wait(2);
		Assert.Equal(70f, Angle(ld.door1), 1);
		Use("Keycard11", ld.cardTarget);
		Wait(1);
		Assert.True(ld.lockTouch.isEnabled && ld.cardLockView.hintEnabled);
		Back();

		// The purse opens in three timed steps: bag lock, then cap, then paper, and the paper is
		// destroyed once the card is enabled.
		Touch(bagLock);
		Wait(0.8f);
		Assert.True(pv.bagTop.isEnabled);
		Touch(pv.bagTop);
		Wait(0.4f);
		Assert.True(pv.paper.isEnabled);
		Touch(pv.paper);
		Wait(1);
		Assert.True(pv.card.isEnabled && pv.paper == null);

		// After starfish, pillow and key target, the chest is enabled and the lock parts are
		// destroyed, but the chest's piece stays off until the chest is touched, which enables all
		// three pieces.
		Touch(starfish);
		Touch(pillow);
		Touch(keyTarget);
		Wait(2.5f);
		Assert.True(tv.chest.isEnabled && tv.lockFull == null && tv.key == null && tv.lockBottom == null && !tv.piece.isEnabled);
		Touch(tv.chest);
		Wait(0.3f);
		Assert.True(pieces.All(p => p.isEnabled));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TubeHidingPlaceViews() { // J159
		Touchable[] tubes = new Touchable[4];
		Slider boxCap = null;
		Touchable caseTop = null, drawer = null, door1 = null, door2 = null;
		Play<Level>(11, l => {
			BedBoxView bb = V<BedBoxView>(l);
			boxCap = S(l, bb, "boxCap");
			// These views keep their references private, so each model and tube target is set by
			// reflection.
			Set(bb, "boxCapObj", boxCap.gameObject);
			Set(bb, "tubeTouchTarget", tubes[0] = T(l, bb, "tube", false));
			CaseView cv = V<CaseView>(l);
			caseTop = T(l, cv, "CaseTop", stays: true);
			Set(cv, "caseTop", Go("caseTopModel", cv));
			Set(cv, "tubeTouchTarget", tubes[1] = T(l, cv, "tube", false));
			DeskDrawerView dd = V<DeskDrawerView>(l);
			drawer = T(l, dd, "drawer", stays: true);
			Set(dd, "drawerObj", Go("drawerModel", dd));
			Set(dd, "tubeTouchTarget", tubes[2] = T(l, dd, "tube", false));
			LockersView lv = V<LockersView>(l);
			door1 = T(l, lv, "door01", stays: true);
			door2 = T(l, lv, "door02", stays: true);
			for (int i = 1; i <= 3; i++) Set(lv, "doorObj" + i, Go("lockerDoor" + i, lv));
			Set(lv, "tubeTouchTarget", tubes[3] = T(l, lv, "tube", false));
		});
		// Each hiding place is expected to reveal its tube after its own delay; the lockers need
		// both doors, since door01 alone leaves the tube off.
		Slide(boxCap, 1.5f);
		Assert.True(tubes[0].isEnabled && !boxCap.isEnabled);
		Touch(caseTop);
		Wait(0.2f);
		Assert.True(tubes[1].isEnabled);
		Touch(drawer);
		Wait(0.7f);
		Assert.True(tubes[2].isEnabled);
		Touch(door1);
		Wait(0.3f);
		Assert.False(tubes[3].isEnabled);
		Touch(door2);
		Wait(0.2f);
		Assert.True(tubes[3].isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BenchPapersAndPlaceholderViews() { // J160
		BenchView bench = null;
		PapersView pv = null;
		Slider paper = null;
		View[] placeholders = null;
		Play<Level>(11, l => {
			bench = V<BenchView>(l);
			paper = S(l, bench, "paper");
			bench.glimpse = T(l, bench, "glimpse", false);
			pv = V<PapersView>(l);
			pv.paper1 = S(l, pv, "paper001");
			pv.paper2 = S(l, pv, "paper002", false);
			placeholders = new View[] { V<ChestView>(l), V<CoconutView>(l), V<DeskView>(l), V<DogView>(l), V<DoorView>(l), V<HintView>(l),
				V<RoofDoorView>(l), V<SecretsDeskView>(l), V<ShovelView>(l), V<SmallPool>(l), V<TableView>(l) };
		});
		// Overshooting the bench paper destroys it and enables the glimpse; the two papers in
		// PapersView must be slid in order, each disabling itself.
		Slide(paper, 1.5f);
		Assert.True(paper == null && bench.glimpse.isEnabled);
		Slide(pv.paper1, 1.5f);
		Assert.True(!pv.paper1.isEnabled && pv.paper2.isEnabled);
		Slide(pv.paper2, 1.5f);
		Assert.False(pv.paper2.isEnabled);

		// The placeholders have no chain of their own, so opening and closing each one must record
		// exactly their ids, in order, with no other view opened.
		List<int> opened = Opened();
		foreach (View v in placeholders) {
			Open(v);
			Back();
		}
		Assert.Equal(placeholders.Select(v => v.id), opened);
		Assert.Empty(Host.errors);
	}
}
