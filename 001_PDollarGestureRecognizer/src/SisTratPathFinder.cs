/*
 * Finds self-avoiding walks on a collums-by-lines grid whose cells are numbered row by row. Each
 * walk starts at cell 0 and must end at cell collums-1 after exactly _stepsNecessary moves.
 * GetPath first tries to load a list of such walks from an XML resource named after columns, lines
 * and steps; otherwise it searches depth-first and stops at the first walk. TestPathRoutine
 * precomputes walks: for each grid size and step count it runs a breadth-first search spread over
 * frames and writes the walks it finds to an XML file under the project's Resources folder. Both
 * searches use the same fields, so only one should run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using V_Lib;
using System.Xml.Serialization;

public class SisTratPathFinder : MonoBehaviour
{
    /// <summary>
    /// TestPathRoutine overwrites these two values for every grid size, so the values set here do
    /// not affect it.
    /// </summary>
    public int startTestAtStep = 0, stopTestAtStep = 0;

    private int _stepsNecessary = 0; // Etapas que precisão ser cumpridias sem contar o inicio
    [HideInInspector]
    public bool iniciou, computing;
    /// <summary>
    /// Checked between queued tests; setting it pushes every counter past its limit so all loops of
    /// the routine exit.
    /// </summary>
    [HideInInspector]
    public bool forceStop;

    /// <summary>
    /// pathsValidated holds walks that end on _lastPipe with the full step count, each with pathId
    /// equal to its index; pathTestingList is the queue of pending expansions used by the
    /// breadth-first search.
    /// </summary>
    private List<Path> pathsValidated;
    private List<Action> pathTestingList;

    public int collums = 3, lines = 3;
    public int maxCollums = 8, maxLines = 6;
    /// <summary>
    /// _size is the cell count and _lastPipe the goal cell, the last cell of the first row.
    /// </summary>
    private int _size, _lastPipe;
    private float _prevTime;
    private string _textoFinal;

    public void CalculateSteps()
    {
        StartCoroutine(TestPathRoutine());
    }

    /// <summary>
    /// Cria um caminho valido para o sistema. Caso o caminho exista pré carregado ele faz a leitura do arquivo XML, caso contrario ele calcula um caminho e retorna para o sistema desenhar;
    /// </summary>
    /// <param name="c">Número de colunas do sistema</param>
    /// <param name="l">Número de linhas do sistema</param>
    /// <param name="s">Número de passos do caminho</param>
    /// <param name="forcedIndex"> Caso queira forçar a leitura de um caminho específico dentro da matriz de caminhos possíveis </param>
    public Path GetPath(int c, int l, int s, int forcedIndex)
    {
        // For c=4, l=5, s=13 this loads "DataLevel_C4L5S13", the same name TestPathRoutine writes.
        TextAsset fileData = (TextAsset)Resources.Load("Data/G4 - Sistema de Tratamento/PrecomputedData/DataLevel_C" + c + "L" + l + "S" + s, typeof(TextAsset));
        Path sendPath=new Path();
        if (fileData == null)
        {
            pathsValidated = new List<Path>();
            Path path = new Path();
            path.pathId = pathsValidated.Count;
            path.stepsRegister = new List<int> { 0 };
            collums = c;
            lines = l;
            _stepsNecessary = s;
            _size = collums * lines;
            _lastPipe = collums - 1;
            // Passing true makes the search recurse depth-first and return as soon as
            // pathsValidated gets its first walk.
            TestPath(path, true);
            if (pathsValidated.Count > 0)
            {
                Debug.Log("Foi necessário criar um caminho novo devido a configuração passada");
                sendPath= pathsValidated[0];
            }
            else
            {
                throw new Exception("Não foi possível encontrar um caminho com os parâmetro determinados");
                
            }
        }
        else
        {
            List<Path> storedPaths = fileData.text.XmlDeserialize<List<Path>>();
            // The int overload of Random.Range excludes the upper bound, so every stored index can
            // be picked.
            int nextIndex = UnityEngine.Random.Range(0, storedPaths.Count);
            // -1 means random choice; any other value is used unchecked, and an out-of-range index
            // makes the list indexer throw.
            if (forcedIndex!=-1)
            {
                nextIndex = forcedIndex;
            }
            sendPath = storedPaths[nextIndex];
        }
        
        return sendPath;
    }

    IEnumerator TestPathRoutine()
    {
        iniciou = true;
        bool addNumberOfCollums = false;
        _prevTime = Time.time;
        computing = true;
        // Starting from the default 3x3, the grid alternates lines++ and collums++ (3x4, 4x4, 4x5,
        // 5x5, 5x6, 6x6). After that only columns grow (7x6, 8x6), and the loop ends once the cell
        // count passes 48.
        while (collums * lines <= maxCollums * maxLines) //Roda enquanto não chega no maximo de pipes
        {
            _size = collums * lines;
            _lastPipe = collums - 1;
            // Every move changes row+column parity, so reaching cell collums-1 from cell 0 needs a
            // step count with the same parity as collums-1. Odd column counts therefore start at
            // an even count (12) and even ones at an odd count (13).
            if (collums % 2 > 0)
            {
                startTestAtStep = 12;
                stopTestAtStep = 18;
            }
            else
            {
                startTestAtStep = 13;
                stopTestAtStep = 19;
            }
            _stepsNecessary = startTestAtStep;
            while (_stepsNecessary <= stopTestAtStep)
            {
                pathsValidated = new List<Path>();
                Path path = new Path();
                path.pathId = pathsValidated.Count;
                path.stepsRegister = new List<int> { 0 };
                pathTestingList = new List<Action>();
                // The closure captures path, and each expansion it triggers queues further
                // TestPath calls onto the same list.
                pathTestingList.Add(() => TestPath(path));
                int sum = 0;

                // The list grows while it is iterated, so this loop drains the queue in
                // breadth-first order until no expansions are left.
                for (int i = 0; i < pathTestingList.Count; i++)
                {
                    if (forceStop)
                    {
                        pathsValidated.Clear();
                        pathTestingList.Clear();
                        collums = maxCollums + 1;
                        lines = maxLines + 1;
                        _stepsNecessary = stopTestAtStep + 1;
                        break;
                    }
                    pathTestingList[i].Invoke();
                    // The routine yields after about every 102 invocations, spreading the search
                    // across frames.
                    if (sum > 100)
                    {
                        sum = 0;
                        yield return null;
                    }
                    else
                    {
                        sum++;
                    }
                }

                if (pathsValidated.Count > 0)
                {
                    XmlHelper.CreateXML(Application.dataPath + "\\Resources\\Data\\G4 - Sistema de Tratamento\\PrecomputedData\\", "DataLevel_C" + collums + "L" + lines + "S" + _stepsNecessary + ".xml", pathsValidated.XmlSerialize());
                    Debug.Log("funcionou");
                }
                else
                {
                    Debug.Log("Nenhum caminho validado");
                }

                // Adding 2 keeps the step count's parity valid for this column count.
                _stepsNecessary += 2;
            }

            // addNumberOfCollums flips every pass, so rows and columns grow in turn; once lines
            // hits maxLines only columns grow.
            if (addNumberOfCollums || lines == maxLines)
            {
                collums++;
            }
            else
            {
                lines++;
            }

            lines = Mathf.Min(maxLines, lines);
            addNumberOfCollums = !addNumberOfCollums;
        }

        computing = false;
        _textoFinal = "Finalizado!\nTempo tomado " + TimeSpan.FromSeconds(Time.time - _prevTime);
    }

    public void TestPath(Path path, bool keepTestingTillFindOne = false)
    {
        if (keepTestingTillFindOne && pathsValidated.Count > 0)
            return;

        // Caps a search at a little over 4000 stored walks; further expansions are dropped.
        if (pathsValidated.Count > 4000)
            return;

        // stepsRegister[0] is the start cell, so index stepsTaken is always the current cell.
        int tempLastPos = path.stepsRegister[path.stepsTaken];

        if (path.stepsTaken < _stepsNecessary)
        {
            // The four neighbours are up (-collums), right (+1), down (+collums) and left (-1).
            // The modulo tests stop moves that would wrap across rows: with 3 columns, cell 2 + 1
            // = 3 gives 3 % 3 = 0, so that move is skipped.
            if (tempLastPos - collums > -1)
            {
                TestPathTo(path, tempLastPos - collums, keepTestingTillFindOne);
            }

            if (tempLastPos + 1 < (_size) && (tempLastPos + 1) % collums > 0)
            {
                TestPathTo(path, tempLastPos + 1, keepTestingTillFindOne);
            }

            if (tempLastPos + collums < _size)
            {
                TestPathTo(path, tempLastPos + collums, keepTestingTillFindOne);
            }

            if (tempLastPos - 1 > 0 && tempLastPos % collums > 0)
            {
                TestPathTo(path, tempLastPos - 1, keepTestingTillFindOne);
            }
        }
    }

    public void TestPathTo(Path path, int idToTest, bool keepTestingTillFindOne = false)
    {
        if (keepTestingTillFindOne && pathsValidated.Count > 0)
            return;

        if (pathsValidated.Count > 4000)
            return;

        // Cells already on the walk are skipped, which keeps every walk self-avoiding.
        if (!path.stepsRegister.Contains(idToTest))
        {
            // Round-tripping through XML gives the branch its own copy, so sibling branches never
            // share one stepsRegister list.
            Path newPath = path.XmlSerialize().XmlDeserialize<Path>();
            newPath.stepsTaken++;
            newPath.stepsRegister.Add(idToTest);


            // Short walks are extended, either at once (depth-first) or queued (breadth-first). A
            // walk that reaches the full step count anywhere other than _lastPipe is dropped.
            if (newPath.stepsTaken < _stepsNecessary)
            {
                if (keepTestingTillFindOne)
                    TestPath(newPath, true);
                else
                    pathTestingList.Add(() => TestPath(newPath));
            }
            else if (idToTest == _lastPipe)
            {
                newPath.pathId = pathsValidated.Count;
                pathsValidated.Add(newPath);
            }
        }

    }
}
