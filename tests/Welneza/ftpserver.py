# FTP test peer for the Welneza FTP tests: pyftpdlib (Debian's python3-pyftpdlib) on 127.0.0.1.
# Usage: /usr/bin/python3 ftpserver.py <root dir> <user> <password> [port]; prints the port it listens on
# (a free one when no port is given).
# Mono's FtpWebRequest sends SIZE before TYPE I, so SIZE is answered in ASCII mode too.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        kept, self._current_type = self._current_type, 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = kept


authorizer = DummyAuthorizer()
authorizer.add_user(sys.argv[2], sys.argv[3], sys.argv[1], perm='elradfmwMT')
Handler.authorizer = authorizer
server = FTPServer(('127.0.0.1', int(sys.argv[4]) if len(sys.argv) > 4 else 0), Handler)
print(server.socket.getsockname()[1], flush=True)
server.serve_forever()
