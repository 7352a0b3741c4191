using UnityEngine;

public class Telega : MonoBehaviour
{
    public Transform wheel1; // Первое колесо
    public Transform wheel2; // Второе колесо
    
    private bool isMoving = false; // Флаг, указывающий, движется ли телега
    private Vector3 targetPosition; // Целевая позиция для движения
    private float moveSpeed = 2f; // Скорость движения телеги
    private float distanceMove = 2f;
    private int iterationMove = 0;
    
    void Start()
    {
        // Подключаем телегу
        var gameManager = BaseGameManager.instance.GetAppleGameManager();
        if (gameManager)
        {
            gameManager.telega = this;
        }
        
        // Зададим начальные углы вращения колес
        Vector3 wheel1Rotation = wheel1.localEulerAngles;
        Vector3 wheel2Rotation = wheel2.localEulerAngles;

        // Зададим случайные углы вращения
        wheel1Rotation.z = Random.Range(0, 360);
        wheel2Rotation.z = Random.Range(0, 360);

        // Применим новые углы вращения
        wheel1.localEulerAngles = wheel1Rotation;
        wheel2.localEulerAngles = wheel2Rotation;
        
        // Инициализируем целевую позицию
        targetPosition = transform.position;
    }
    
    void Update()
    {
        // Проверяем, была ли нажата кнопка движения вправо
        if (Input.GetKeyDown(KeyCode.D))
        {
            MoveRight();
        }
        // Проверяем, была ли нажата кнопка движения влево
        else if (Input.GetKeyDown(KeyCode.A))
        {
            MoveLeft();
        }

        // Если телега в процессе движения, продвигаем её к целевой позиции
        MoveToTarget();
    }

    // Движение телеги влево
    public void MoveLeft()
    {
        // Input is ignored until the current step finishes, so targetPosition never jumps ahead by
        // more than one step.
        if (!isMoving && iterationMove > 0)
        {
            isMoving = true;
            iterationMove -= 1;
            targetPosition -= Vector3.right * distanceMove;
        }
    }

    // Движение телеги вправо
    public void MoveRight()
    {
        // Steps are counted from the start position: iterationMove stays within 0..10, so the cart
        // moves at most 10 steps of distanceMove (20 units) right of where it began.
        if (!isMoving && iterationMove < 10)
        {
            isMoving = true;
            iterationMove += 1;
            targetPosition += Vector3.right * distanceMove; // Увеличиваем позицию по X на 2
        }
        else if (!isMoving)
        {
            // A refused right step at the right limit still reports a stop, so the manager hears
            // back. While moving, the stop is reported when the step ends. A refused left step
            // reports nothing.
            EndMove();
        }
    }

    // Перемещаем телегу к целевой позиции
    private void MoveToTarget()
    {
        if (isMoving)
        {
            // Двигаем телегу к целевой позиции
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
            
            // Поворачиваем колеса
            Vector3 wheel1Rotation = wheel1.localEulerAngles;
            Vector3 wheel2Rotation = wheel2.localEulerAngles;

            // Анимация вращения колес (можно настроить угол вращения по необходимости)
            wheel1Rotation.z -= moveSpeed * Time.deltaTime * 70;
            wheel2Rotation.z -= moveSpeed * Time.deltaTime * 70;

            // Применяем новые углы вращения
            wheel1.localEulerAngles = wheel1Rotation;
            wheel2.localEulerAngles = wheel2Rotation;

            // Когда телега дошла до целевой позиции, останавливаем её
            if (transform.position == targetPosition)
            {
                EndMove();
            }
        }
    }
    
    private void EndMove()
    {
        isMoving = false;
        if (BaseGameManager.instance && BaseGameManager.instance.GetAppleGameManager())
        {
            BaseGameManager.instance.GetAppleGameManager().EndMoveTelega();
        }
    }
}
