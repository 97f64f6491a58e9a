using UnityEngine;

/// <summary>
/// Base class for scenery that slides left at the hero's speed and destroys itself once it is far
/// enough past the left edge.
/// </summary>
public class ScrollingObject : MonoBehaviour
{
    // Разрешения менять положение объекта
    public static bool isMove = true;

    [Header("Scrolling object")]
    // Модификатор скорости скроллинга, при дефолтных настройках, это значение 1f
    public float scrollSpeedModifier = 1f;

    public float delayBeforeDestroy = 1f;

    // Насколько расстояние между Нодом и 0
    public float additionalDistance;

    public float distanceBehindPlayer;

    public bool hasCalledDispose;

    /// <summary>
    /// каждый наследник будет вычислять свою дополнительную дистанцию
    /// </summary>
    protected void CalculateAdditionalDistance(Vector3 _endNode)
    {
        // The end node's offset from the pivot, i.e. the tile's width when the pivot sits on its
        // left edge.
        additionalDistance = _endNode.x - transform.position.x;
    }

    /// <summary>
    /// Вычисляем дистанцию, на которой будет уничтожен объект
    /// </summary>
    protected void CalculateDistanceBehindPlayer()
    {
        // One screen width in world units: orthographic size 5 and aspect 16/9 give 5 × 2 × 1.78 ≈
        // 17.8. Without a player only the additional distance is used.
        if (PlayerController.instance != null)
            distanceBehindPlayer = Camera.main.orthographicSize * 2 * Camera.main.aspect;
        // дистанция, проверка
        distanceBehindPlayer += additionalDistance;
    }

    protected virtual void Scroll()
    {
        if (PlayerController.instance != null && GameController.instance != null)
        {
            if (isMove)
            {
                MoveObject();
            }
            DisposeObject();
        }
    }

    /// <summary>
    /// Двигаем объект влево со скоростью игрока
    /// </summary>
    protected void MoveObject()
    {
        // The world scrolls instead of the hero; a modifier below 1 gives slower parallax layers.
        Vector3 _offset = Vector3.left * GameController.instance.PlayerHorizontalSpeed * scrollSpeedModifier * Time.deltaTime;
        transform.position = transform.position + _offset;
    }

    // Сам объявляет свой удаления
    protected bool DestroyCondition()
    {
        // Example: a tile at x = -20 with distance 17.8 is removed, while one at x = -15 is not.
        return transform.position.x + distanceBehindPlayer < 0f;
    }

    /// <summary>
    /// Перегрузка методов, в зависимости от класса, наследника. В базовом контроллер
    /// скроллинга
    /// 
    /// Набросок свойства удаления. 
    /// </summary>
    protected virtual void DisposeObject()
    {
        // The flag keeps the delayed destroy, and any counter changes in overrides, to a single
        // run.
        if (DestroyCondition() && !hasCalledDispose)
        {
            hasCalledDispose = true;
            Destroy(gameObject, delayBeforeDestroy);
        }
    }
}
