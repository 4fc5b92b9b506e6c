// The main game's prefabs: MAINGAMEOBJECT (the game components, camera, player's catch box,
// background, labels, target, wall below the cliff edge) and MAINGAMERESULT.
using System.Collections.Generic;
using UnityEngine;

public static partial class Host
{
	/// <summary>A clip event: when the parameter is set, the method is sent after the seconds.</summary>
	static Animator.ClipEvent ClipEvent(string parameter, float seconds, string method)
	{
		return new Animator.ClipEvent { parameter = parameter, seconds = seconds, method = method };
	}

	static void RegisterMainGamePrefabs()
	{
		GameObject root = Obj("MainGameObject");
		MainGameManager manager = root.AddComponent<MainGameManager>();
		MainGameOperation operation = root.AddComponent<MainGameOperation>();
		MainGameScore score = root.AddComponent<MainGameScore>();
		MainGameGenerator generator = root.AddComponent<MainGameGenerator>();
		MainGameLevelManager level = root.AddComponent<MainGameLevelManager>();

		GameObject uiRoot = Obj("UIRoot", root);
		Set(manager, "_uiRoot", uiRoot);
		Set(score, "_label", Label(uiRoot, "lbl_score"));
		Set(level, "label", Label(uiRoot, "lbl_level"));
		Set(manager, "_startLabel", Label(uiRoot, "lbl_countDown"));

		GameObject camera = Obj("MainCamera", root);
		camera.AddComponent<Camera>();
		camera.AddComponent<MainGameCameraUtility>();
		Animator cameraAnimator = camera.AddComponent<Animator>();
		for (int i = 1; i <= 4; i++) cameraAnimator.events.Add(ClipEvent("startFlg" + i, 1f, "StartComplete"));
		Set(camera.AddComponent<MainGameCameraAnim>(), "_anim", cameraAnimator);
		Set(manager, "_cameraObj", camera);

		List<Sprite> backgrounds = new List<Sprite>();
		foreach (BG_TYPE bg in new[] { BG_TYPE.CLIFF_EVENING, BG_TYPE.CLIFF_NIGHT, BG_TYPE.AIRPLAIN, BG_TYPE.BUILDING }) backgrounds.Add(new Sprite("bg_" + bg.ToString().ToLower()));
		Set(manager, "_bgList", backgrounds);
		Set(manager, "_bgSprite", Obj("Background", root).AddComponent<SpriteRenderer>());
		Set(manager, "_fadeBoard", Obj("FadeBoard", root).AddComponent<SpriteRenderer>());

		// The player stands before the cliff edge (x 5.5); its catch box spans x 3.8 to 5.2.
		GameObject player = Obj("Player", root, 4.5f, 0f);
		player.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 2f);
		MainGamePlayer mainGamePlayer = player.AddComponent<MainGamePlayer>();
		Set(mainGamePlayer, "_anim", player.AddComponent<Animator>());
		Set(operation, "_player", player);
		Set(operation, "_mainGameplayer", mainGamePlayer);
		Set(operation, "_mgp", mainGamePlayer);
		Set(operation, "_particleParent", Obj("Particles", root));
		Set(operation, "_successParticle", new List<GameObject> { Particle("SuccessParticleEvening"), Particle("SuccessParticleNight") });

		// Below the edge: a falling runner lands here.
		GameObject wall = Obj("Wall", root, 7f, -4f);
		wall.AddComponent<BoxCollider2D>().size = new Vector2(6f, 1f);
		wall.AddComponent<MainGameWall>();

		GameObject targets = Obj("Targets", root);
		Set(generator, "target", TargetPrefab());
		Set(generator, "targetParent", targets);
		Set(generator, "box", player.GetComponent<BoxCollider2D>());

		GameObject tutorial = Obj("Tutorial");
		Label(tutorial, "lbl_tutorial", "タップでストップ！");
		Set(manager, "_tutorialObject", tutorial);
		Register("MainGame/MainGameObject", root);

		GameObject result = Obj("MainGameResult");
		MainGameResult mainGameResult = result.AddComponent<MainGameResult>();
		Set(mainGameResult, "_score", Label(result, "lbl_resultScore"));
		Set(mainGameResult, "_highScore", Label(result, "lbl_resultHighScore"));
		Set(mainGameResult, "_btnBack", Button(result, "btn_back", "ui_bt_back").GetComponent<UIButton>());
		Set(mainGameResult, "_btnContinue", Button(result, "btn_continue").GetComponent<UIButton>());
		Set(mainGameResult, "_btnAppliPromotion", Button(result, "btn_appliPromotion").GetComponent<UIButton>());
		Register("MainGame/MainGameResult", result);
	}

	static GameObject Particle(string name)
	{
		GameObject particle = Obj(name);
		particle.AddComponent<MainGameParticle>();
		return particle;
	}

	/// <summary>The runner: each motion flag's clip permits moving shortly after it starts.</summary>
	static GameObject TargetPrefab()
	{
		GameObject target = Obj("Target");
		target.tag = "Target";
		MainGameTarget mainGameTarget = target.AddComponent<MainGameTarget>();
		Animator animator = target.AddComponent<Animator>();
		foreach (string flag in new[] { "runFlg", "walkFlg", "stopFlg", "backFlg", "stumbleFlg", "rocketFlg", "bridgeFlg", "handspringFlg", "crawlingFlg" })
			animator.events.Add(ClipEvent(flag, 0.05f, "MovePermit"));
		BoxCollider2D box = target.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1f, 2f);
		target.AddComponent<Rigidbody2D>();
		Set(mainGameTarget, "_anim", animator);
		Set(mainGameTarget, "box", box);
		Set(target.AddComponent<MainGameTargetMottion>(), "target", mainGameTarget);
		return target;
	}
}
