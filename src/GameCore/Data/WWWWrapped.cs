using UnityEngine;

namespace GameCore.Data
{
    public class WWWWrapped : System.IDisposable
	{
		public WWWWrapped(string url)
		{
            this.url = url;

		}

        private string url;

        // Все методы отключены, т.к. была проблема - запрос шёл с одного класса WWW (статическая переменная WWW.javaHost, из-за чего json
        // запрос всегда шёл на локальный сервер (если была запущена локальная версия) или на продакшн (если деплоилась продакшн версия)

		public bool isDone
		{
			get
			{
                return false;
			}
		}
		
		public Texture2D texture
		{
			get
			{
                // Always null; no texture is ever loaded.
                return null;
			}
		}

		public void Dispose()
		{
		}        
	}
}
