using UnityEngine;

/// <summary>
/// The persistent Player, built in "1. Main Menu" (on every menu load; a duplicate removes itself).
/// Layout the scripts rely on:
///   root "Player", tag Player: Rigidbody2D (gravityScale 0), PlayerController and SwipeController
///     (both disabled, as the menu keeps them; SantaTransition, on the DataWrapper object, switches them)
///   child 0 "SpriteChanger": SpriteChanger; its children are the equipped product clones, the set or
///     the santa first and the sledge second (SpriteChanger replaces them as it likes)
///   child 1 "Bomb": Animator, BombController
///   child 2 "Shield" (inactive): SpriteRenderer, Animator, ShieldController
/// The muzzle is no Player child: MuzzleChanger picks its effect from its parent's name, so each santa
/// and set product prefab has MuzzlePositonController and child 0 "Muzzle" (SpriteRenderer, Animator,
/// MuzzleChanger with barrel = its child "Barrel", candyTypes empty). Those prefabs, made once per
/// Game.Boot, are DataWrapper.Instance.DataContainer.santas/sets.products[i].prefab.
/// PlayerController keeps its field initialisers. The Player is still inactive when
/// GameScene.CompletePlayer runs; it wakes right after.
/// </summary>
public static class Player
{
    public static GameObject Build()
    {
        GameObject player = Game.Root("Player");
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>().gravityScale = 0f;
        player.AddComponent<PlayerController>().enabled = false;
        player.AddComponent<SwipeController>().enabled = false;

        GameObject changer = Game.Child("SpriteChanger", player);
        changer.AddComponent<SpriteChanger>();
        DataContainer data = DataWrapper.Instance.DataContainer;
        if (data.setEquipped)
        {
            Wear(data.sets.GetProduct(System.Math.Max(data.lastSetIndex, 0)), changer);
        }
        else
        {
            Wear(data.santas.GetProduct(data.lastSantaIndex), changer);
            Wear(data.sledges.GetProduct(data.lastSledgeIndex), changer);
        }

        GameObject bomb = Game.Child("Bomb", player);
        bomb.AddComponent<Animator>();
        bomb.AddComponent<BombController>();

        GameObject shield = Game.Child("Shield", player);
        shield.SetActive(false);
        shield.AddComponent<SpriteRenderer>().sprite = Game.Sprite("shield");
        shield.AddComponent<Animator>();
        shield.AddComponent<ShieldController>();

        GameScene.CompletePlayer(player);
        player.SetActive(true);
        return player;
    }

    static void Wear(Product product, GameObject changer)
    {
        Object.Instantiate(product.prefab, changer.transform.position, Quaternion.identity, changer.transform);
    }
}
