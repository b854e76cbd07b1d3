/*
 * On start, merges every mesh under this object, its own included, into one new mesh on this
 * object's MeshFilter. Each source stays its own submesh with its matching material, and the
 * source objects are hidden.
 */
using UnityEngine;

public class CombineMeshes : MonoBehaviour 
{

    void Start()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        //得到所有子物体的信息
        MeshRenderer[] meshRender = GetComponentsInChildren<MeshRenderer>();
        Material[] materials = new Material[meshRender.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            if (i>= 660)
            {
                Debug.LogError(i);
            }

            // Materials are paired with meshes by index, so submesh i of the result renders with
            // renderer i's material.
            materials[i] = meshRender[i].sharedMaterial;

            combine[i].mesh = meshFilters[i].sharedMesh;
            // Each source's local-to-world matrix is baked into the combined vertices; passing
            // false below keeps one submesh per source instead of merging them.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix; //坐标转换矩阵

            meshFilters[i].gameObject.SetActive(false);
        }

        //方法2：先为当前合成的子物体指定网格，再将它们合并到当前子物体的网格中
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, false);
        //同时激活合成的物体
        transform.GetComponent<MeshRenderer>().sharedMaterials = materials;
        // GetComponentsInChildren also returned this object's own MeshFilter, so the loop
        // deactivated this object too; it is switched back on here to show the result.
        transform.gameObject.SetActive(true);
    }
} 
