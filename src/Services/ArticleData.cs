/*
 * Plain data holder pairing an article id with an article type code.
 */
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class ArticleData
    {
        public int articleId;
        public int articleType;
    }
}
